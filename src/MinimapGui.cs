/*
 * Draws an immediate-mode overlay on top of a minimap camera's view, placing icons for players,
 * hackers, turrets and hacker nodes at their projected positions. OnStart must run first: it
 * stores the owning puzzle player, caches the tagged scene objects and gets the camera that OnGUI
 * projects through. SetState chooses between two layouts: the hacker map, with clickable node
 * legends, and a simpler map showing only this player and the turrets. While
 * toPopulatePlayerObjects is true, each OnGUI call searches the scene again for player objects;
 * StopCheckingPlayerObjects keeps whatever list the last search found.
 */
using System.Collections;
using System.Collections.Generic;

public class MinimapGui : GuiManager
{
	/// <summary>
	/// Width and height in pixels of each node legend. A node's position is shifted by half of
	/// these so the legend is centred on the node.
	/// </summary>
	public int legendSizeW;
	public int legendSizeH;
	public UnityEngine.Texture2D HackerSelfIcon;
	public UnityEngine.Texture2D HackerTurretIconRed;
	public UnityEngine.Texture2D HackerTurretIconBlue;
	public UnityEngine.Texture2D HackerTurretIconNone;
	public UnityEngine.Texture2D HackerTurretRangeIcon;
	public UnityEngine.Texture2D RedHackerNodeIcon;
	public UnityEngine.Texture2D BlueHackerNodeIcon;
	public UnityEngine.Texture2D RedBaseLegendImage;
	public UnityEngine.Texture2D BlueBaseLegendImage;
	public UnityEngine.Texture2D NeutralBaseLegendImage;
	public UnityEngine.Texture2D SoldierIconRed;
	public UnityEngine.Texture2D SoldierIconBlue;
	public UnityEngine.Texture2D PilotIconRed;
	public UnityEngine.Texture2D PilotIconBlue;
	public UnityEngine.Texture2D HackerIconRed;
	public UnityEngine.Texture2D HackerIconBlue;
	public UnityEngine.GUIStyle OwnBaseStyle;
	public UnityEngine.GUIStyle EnemyBaseStyle;
	public UnityEngine.GUIStyle OwnMiddleStyle;
	public UnityEngine.GUIStyle EnemyMiddleStyle;
	public UnityEngine.GUIStyle UnderlyStyleBlue;
	public UnityEngine.GUIStyle UnderlyStyleRed;
	public UnityEngine.GUIStyle UnderlyStyleNone;
	public UnityEngine.GUIStyle LockedoutStyle;
	public UnityEngine.GUIStyle LockedStyle;
	public UnityEngine.GUIStyle UnlockedStyleYours;
	public UnityEngine.GUIStyle UnlockedStyleTheirs;
	public UnityEngine.GUIStyle PlayerNameStyle;
    
	/// <summary>
	/// Camera on this same GameObject. OnGUI projects every world position through it, so it must
	/// be set by OnStart before drawing.
	/// </summary>
	UnityEngine.Camera minimapCamera;
	/// <summary>
	/// Turret and node arrays are filled only in OnStart, so objects with these tags that appear
	/// later are never drawn.
	/// </summary>
	UnityEngine.GameObject[] hackerNodes;
	UnityEngine.GameObject[] hackerTurrets;
	UnityEngine.GameObject[] players;
	UnityEngine.GameObject[] hackers;

	/// <summary>
	/// Per-object scratch values that OnGUI overwrites for each icon it draws.
	/// </summary>
	UnityEngine.Texture2D hackerTurretCurrentIcon;
	UnityEngine.Texture2D playerIconToUse;

	UnityEngine.GUIStyle currentIconStyle;
	UnityEngine.GUIStyle currentUnderlyStyle;

	bool isHackerMap;

	int hackerCount = 0;
	/// <summary>
	/// Vertical pixel gap between stacked hacker names. The first hacker's name is raised 0 pixels,
	/// the second 20 and the third 40.
	/// </summary>
	int nameSpace = 20;
	int nameOffset = 0;

	private NetworkPuzzlePlayerScript playerScript;


    private bool toPopulatePlayerObjects = true;

    /// <summary>
    /// Runs as a coroutine. OnGUI is only called while the component is enabled, so setting enabled
    /// here is what starts the drawing.
    /// </summary>
    public IEnumerator OnStart(NetworkPuzzlePlayerScript _playerScript)
    {
        enabled = true;
        // guiObjects is inherited, and this replaces it with an empty list on each start.
        guiObjects = new List<GuiObject>();

        playerScript = _playerScript;

        hackerNodes = UnityEngine.GameObject.FindGameObjectsWithTag("HackerNode");
        hackerTurrets = UnityEngine.GameObject.FindGameObjectsWithTag("HackerTurret");

        players = UnityEngine.GameObject.FindGameObjectsWithTag("GameModePlayer");
        hackers = UnityEngine.GameObject.FindGameObjectsWithTag("PuzzlePlayer");

        minimapCamera = GetComponent<UnityEngine.Camera>();

        yield return new UnityEngine.WaitForSeconds(0.05f);
    }

    /// <summary>
    /// True selects the hacker-map layout with node legends; false selects the self-and-turrets
    /// layout.
    /// </summary>
    public void SetState(bool _isHackerMap)
	{
		isHackerMap = _isHackerMap;
	}


    /// <summary>
    /// After this call the player lists stay as they were at the last search, so players who join
    /// later are not drawn unless PopulatePlayerObjects is called.
    /// </summary>
    public void StopCheckingPlayerObjects()
    {
        toPopulatePlayerObjects = false;
    }

    public void PopulatePlayerObjects()
    {
        players = UnityEngine.GameObject.FindGameObjectsWithTag("GameModePlayer");
        hackers = UnityEngine.GameObject.FindGameObjectsWithTag("PuzzlePlayer");
    }

	/// <summary>
	/// OnGUI can run several times per frame, once per GUI event. Each run redraws everything and
	/// rebuilds the layout state from zero.
	/// </summary>
	public override void OnGUI()
	{
        // This scene search is repeated on every GUI event until StopCheckingPlayerObjects is
        // called.
        if (toPopulatePlayerObjects)
        {
            PopulatePlayerObjects();
        }

        // Reset before the loops so that each event stacks hacker names from the first slot.
        hackerCount = 0;
        nameOffset = 0;

        UnityEngine.GUI.depth = 5 + playerScript.baseDepth;

        foreach (UnityEngine.GameObject player in players)
        {
            // Tries the FPS script first and then the racer script, so a soldier gets the soldier
            // icon and a racer gets the pilot icon. Any team other than Red falls through to the
            // blue icon.
            NetworkPlayerScript ps = player.GetComponent<NetworkFPSPlayerScript>();
            if (ps == null)
            {
                ps = player.GetComponent<NetworkRacerPlayerScript>();
                if (ps != null)
                {
                    if (ps.GetTeam() == Team.Red)
                        playerIconToUse = PilotIconRed;
                    else
                        playerIconToUse = PilotIconBlue;
                }
            }
            else
            {

                if (ps.GetTeam() == Team.Red)
                    playerIconToUse = SoldierIconRed;
                else
                    playerIconToUse = SoldierIconBlue;
            }

            // WorldToScreenPoint measures y from the bottom of the screen, but GUI measures y from
            // the top. The y value is therefore flipped: with a screen height of 1080, a point at
            // screen y 100 becomes GUI y 980.
            UnityEngine.Vector3 positionOnMapVec3 = minimapCamera.WorldToScreenPoint(player.transform.position);
            positionOnMapVec3.y = UnityEngine.Screen.height - positionOnMapVec3.y;

            int positionOnMapX = (int)positionOnMapVec3.x;
            int positionOnMapY = (int)positionOnMapVec3.y;

            UnityEngine.Vector2 rotationPivot = new UnityEngine.Vector2(positionOnMapX, positionOnMapY);

            float playerRotation = player.transform.rotation.eulerAngles.y;

            // A name is drawn only for objects below a world height of 200 that have a recognised
            // script. The 200x80 box is centred horizontally on the icon and raised 40 pixels.
            // nameOffset is still 0 in this loop, because only the hacker loop changes it.
            if (player.transform.position.y < 200 && ps != null)
            {
                UnityEngine.Rect nameRect = new UnityEngine.Rect(positionOnMapX - (100), positionOnMapY - (40) - (nameOffset), 200, 80);

                UnityEngine.GUI.Label(nameRect, ps.thisName, PlayerNameStyle);
            }

            // RotateAroundPivot changes GUI.matrix for every later draw call. The reverse rotation
            // after the label restores the matrix, so only this 40x40 icon, centred on the player,
            // turns with the player's yaw.
            UnityEngine.GUIUtility.RotateAroundPivot(playerRotation, rotationPivot);
            UnityEngine.Rect playerImgRect = new UnityEngine.Rect(positionOnMapX - (20), positionOnMapY - (20), 40, 40);
            UnityEngine.GUI.Label(playerImgRect, playerIconToUse);
            UnityEngine.GUIUtility.RotateAroundPivot(-playerRotation, rotationPivot);
        }

        foreach (UnityEngine.GameObject player in hackers)
        {
            NetworkPuzzlePlayerScript ps = player.GetComponent<NetworkPuzzlePlayerScript>();

            if (ps != null)
            {
                // The offset is taken before the count is incremented, so each hacker with a
                // puzzle script gets the next 20-pixel slot and their names stack upward instead
                // of overlapping.
                nameOffset = hackerCount * nameSpace;
                hackerCount++;

                if (ps.GetTeam() == Team.Red)
                    playerIconToUse = HackerIconRed;
                else
                    playerIconToUse = HackerIconBlue;
            }

            UnityEngine.Vector3 positionOnMapVec3 = minimapCamera.WorldToScreenPoint(player.transform.position);
            positionOnMapVec3.y = UnityEngine.Screen.height - positionOnMapVec3.y;

            int positionOnMapX = (int)positionOnMapVec3.x;
            int positionOnMapY = (int)positionOnMapVec3.y;

            UnityEngine.Vector2 rotationPivot = new UnityEngine.Vector2(positionOnMapX, positionOnMapY);

            float playerRotation = player.transform.rotation.eulerAngles.y;

            if (player.transform.position.y < 200 && ps != null)
            {
                UnityEngine.Rect nameRect = new UnityEngine.Rect(positionOnMapX - (100), positionOnMapY - (40) - (nameOffset), 200, 80);

                UnityEngine.GUI.Label(nameRect, ps.thisName, PlayerNameStyle);
            }

            UnityEngine.GUIUtility.RotateAroundPivot(playerRotation, rotationPivot);
            UnityEngine.Rect playerImgRect = new UnityEngine.Rect(positionOnMapX - (20), positionOnMapY - (20), 40, 40);
            UnityEngine.GUI.Label(playerImgRect, playerIconToUse);
            UnityEngine.GUIUtility.RotateAroundPivot(-playerRotation, rotationPivot);
        }

        if (isHackerMap)
		{
			// A 256x256 neutral base image, centred horizontally. Its top edge sits 64 pixels
			// above the screen centre, so on a 1920x1080 screen the box starts at x 832, y 476.
			UnityEngine.Rect baseRect = new UnityEngine.Rect((UnityEngine.Screen.width / 2) - (128), (UnityEngine.Screen.height  / 2) - (256 / 4), 256, 256);
			UnityEngine.GUI.Label(baseRect, NeutralBaseLegendImage);

			foreach (UnityEngine.GameObject turret in hackerTurrets)
			{
				UnityEngine.Vector3 positionOnMapVec3 = minimapCamera.WorldToScreenPoint(turret.transform.position);
				positionOnMapVec3.y = UnityEngine.Screen.height - positionOnMapVec3.y;
				
				int positionOnMapX = (int)positionOnMapVec3.x;
				int positionOnMapY = (int)positionOnMapVec3.y;

				Network_SentryGunAI turretScript = turret.GetComponent<Network_SentryGunAI>();
				// Team.None and any unlisted team value both get the neutral turret icon.
				switch (turretScript.GetTeam())
				{				
					case Team.Blue:
						hackerTurretCurrentIcon = HackerTurretIconBlue;
						break;
					case Team.Red:
						hackerTurretCurrentIcon = HackerTurretIconRed;
						break;
					case Team.None:
						hackerTurretCurrentIcon = HackerTurretIconNone;
						break;
					default:
						hackerTurretCurrentIcon = HackerTurretIconNone;
						break;
				}
				
				// Only active turrets are drawn. Each gets a 64x64 icon and a 256x256 range
				// texture, both centred on the turret.
				if (turretScript.IsActive())
				{
					UnityEngine.Rect turretRect = new UnityEngine.Rect(positionOnMapX - (32), positionOnMapY - (32), 64, 64);
					UnityEngine.GUI.Label(turretRect, hackerTurretCurrentIcon);
					
					UnityEngine.Rect turretRangeRect = new UnityEngine.Rect(positionOnMapX - (128), positionOnMapY - (128), 256, 256);
					UnityEngine.GUI.Label(turretRangeRect, HackerTurretRangeIcon);
				}

			}

			foreach (UnityEngine.GameObject node in hackerNodes)
			{
				UnityEngine.Vector3 positionOnMapVec3 = minimapCamera.WorldToScreenPoint(node.transform.position);
				positionOnMapVec3.y = UnityEngine.Screen.height - positionOnMapVec3.y;

				// Converts the node's centre to the top-left corner of its legend. With
				// legendSizeW 48, the corner lies 24 pixels to the left of the node.
				int positionOnMapX = (int)positionOnMapVec3.x - (int)(legendSizeW / 2.0);
				int positionOnMapY = (int)positionOnMapVec3.y - (int)((legendSizeH) / 2.0);

				bool isLocked = node.GetComponent<NetworkHackerNodeScript>().isLocked;
				bool isUnlockable = node.GetComponent<NetworkHackerNodeScript>().IsUnlockable;
				Team currentTeam = node.GetComponent<NetworkHackerNodeScript>().GetCurrentTeam();
				Team reservingTeam = node.GetComponent<NetworkHackerNodeScript>().GetReservedTeam();
				Team baseTeam = node.GetComponent<NetworkHackerNodeScript>().GetBaseTeam();

				// Determines the minimap Team colours of this player
				Team thisMinimapTeam = playerScript.GetTeam();

				// The underlay colour follows the team that currently holds the node.
				if (currentTeam == Team.Red)
					currentUnderlyStyle = UnderlyStyleRed;
				else if (currentTeam == Team.Blue)
					currentUnderlyStyle = UnderlyStyleBlue;
				else
					currentUnderlyStyle = UnderlyStyleNone;

				if (baseTeam == Team.Red)
				{
					// The base image is 256x256 and starts 64 pixels up and to the left of the
					// legend's corner. Nodes with no base team draw no base image.
					baseRect = new UnityEngine.Rect(positionOnMapX - (64), positionOnMapY - (64), 256, 256);
					UnityEngine.GUI.Label(baseRect, RedBaseLegendImage);
				}
				else if (baseTeam == Team.Blue)
				{
					baseRect = new UnityEngine.Rect(positionOnMapX - (64), positionOnMapY - (64), 256, 256);
					UnityEngine.GUI.Label(baseRect, BlueBaseLegendImage);
				}

                // Determines whether to color the minimap icon red or blue
                currentIconStyle = OwnBaseStyle;
                // The style is chosen from the viewing player's side. A reservation takes priority
                // over the base team. Any viewer not on Blue is treated as Red, so for them an
                // unreserved node whose base team is not Blue counts as their own base.
                if (thisMinimapTeam == Team.Blue)
                {
                    if (reservingTeam == Team.Blue)
                    {
                        currentIconStyle = OwnMiddleStyle;
                    }
                    else if (reservingTeam == Team.Red)
                    {
                        currentIconStyle = EnemyMiddleStyle;
                    }
                    else if (baseTeam == Team.Blue)
                    {
                        currentIconStyle = OwnBaseStyle;
                    }
                    else
                    {
                        currentIconStyle = EnemyBaseStyle;
                    }
                }
                else
                {
                    if (reservingTeam == Team.Blue)
                    {
                        currentIconStyle = EnemyMiddleStyle;
                    }
                    else if (reservingTeam == Team.Red)
                    {
                        currentIconStyle = OwnMiddleStyle;
                    }
                    else if (baseTeam == Team.Blue)
                    {
                        currentIconStyle = EnemyBaseStyle;
                    }
                    else
                    {
                        currentIconStyle = OwnBaseStyle;
                    }
                }

				// The underlay box is drawn first, and the overlay below uses the same rectangle,
				// so it is drawn on top of the underlay.
				UnityEngine.Rect underlyRect = new UnityEngine.Rect(positionOnMapX, positionOnMapY, legendSizeW, legendSizeH);
				UnityEngine.GUI.Box(underlyRect, " ", currentUnderlyStyle);

				// Overlay priority: a locked node is never clickable. An unlockable node is
				// clickable only for the team that reserved it. Any other node is clickable if it
				// is held by the viewer's team, reserved by the viewer's team, or unreserved, and
				// its lockout counter has run out.
				if (isLocked)
				{
					UnityEngine.Rect nodeRect = new UnityEngine.Rect(positionOnMapX, positionOnMapY, legendSizeW, legendSizeH);
					UnityEngine.GUI.Box(nodeRect," ", LockedStyle);
				}
				else if (isUnlockable)
				{
					if (reservingTeam == playerScript.GetTeam())
					{
						UnityEngine.Rect nodeRect = new UnityEngine.Rect(positionOnMapX, positionOnMapY, legendSizeW, legendSizeH);
						// GUI.Button returns true only on the event that completes a click, so
						// OnNodeLegendClicked is called once per click and not once per redraw.
						if (UnityEngine.GUI.Button(nodeRect," ", UnlockedStyleYours))
							playerScript.OnNodeLegendClicked(node);
					}
					else
					{
						UnityEngine.Rect nodeRect = new UnityEngine.Rect(positionOnMapX, positionOnMapY, legendSizeW, legendSizeH);
						UnityEngine.GUI.Box(nodeRect," ", UnlockedStyleTheirs);
					}
				}
				else if (currentTeam == playerScript.GetTeam() || reservingTeam == playerScript.GetTeam() || reservingTeam == Team.None)
				{
					// A counter of zero or less means the node is available. A positive counter is
					// shown as text in a non-clickable box.
					if (playerScript.GetLockoutCounterValue(node.GetComponent<NetworkHackerNodeScript>().NodeId) <= 0)
					{
						UnityEngine.Rect nodeRect = new UnityEngine.Rect(positionOnMapX, positionOnMapY, legendSizeW, legendSizeH);
						if (UnityEngine.GUI.Button(nodeRect, " ", currentIconStyle))
							playerScript.OnNodeLegendClicked(node);
					}
					else
					{
						UnityEngine.Rect nodeRect = new UnityEngine.Rect(positionOnMapX, positionOnMapY, legendSizeW, legendSizeH);
						UnityEngine.GUI.Box(nodeRect, playerScript.GetLockoutCounterValue(node.GetComponent<NetworkHackerNodeScript>().NodeId).ToString(), LockedoutStyle);
					}
				}
				else
				{
					// Nodes held and reserved by the other team are drawn in their style but
					// cannot be clicked.
					UnityEngine.Rect nodeRect = new UnityEngine.Rect(positionOnMapX, positionOnMapY, legendSizeW, legendSizeH);
					UnityEngine.GUI.Box(nodeRect, " ", currentIconStyle);
				}

			}
		}
		else
		{
            UnityEngine.GUI.depth = 5 + playerScript.baseDepth;
			// The player's own icon is drawn without rotation, at the position of the puzzle
			// player passed to OnStart.
			UnityEngine.Vector3 positionOnMapVec3 = minimapCamera.WorldToScreenPoint(playerScript.transform.position);
			positionOnMapVec3.y = UnityEngine.Screen.height - positionOnMapVec3.y;

			int positionOnMapX = (int)positionOnMapVec3.x;
			int positionOnMapY = (int)positionOnMapVec3.y;

			UnityEngine.Rect playerImgRect = new UnityEngine.Rect(positionOnMapX - (20), positionOnMapY - (20), 40, 40);
			UnityEngine.GUI.Label(playerImgRect, HackerSelfIcon);

			foreach (UnityEngine.GameObject turret in hackerTurrets)
			{
				UnityEngine.Vector3 positionOnMapVec3_2 = minimapCamera.WorldToScreenPoint(turret.transform.position);
				positionOnMapVec3_2.y = UnityEngine.Screen.height - positionOnMapVec3_2.y;

				int positionOnMapX_2 = (int)positionOnMapVec3_2.x;
				int positionOnMapY_2 = (int)positionOnMapVec3_2.y;

				UnityEngine.Vector2 rotationPivot = new UnityEngine.Vector2(positionOnMapX_2, positionOnMapY_2);

				float turretRotation = turret.transform.rotation.eulerAngles.y;

				Network_SentryGunAI turretScript = turret.GetComponent<Network_SentryGunAI>();
				switch (turretScript.GetTeam())
				{				
					case Team.Blue:
						hackerTurretCurrentIcon = HackerTurretIconBlue;
						break;
					case Team.Red:
						hackerTurretCurrentIcon = HackerTurretIconRed;
						break;
					case Team.None:
						hackerTurretCurrentIcon = HackerTurretIconNone;
						break;
					default:
						hackerTurretCurrentIcon = HackerTurretIconNone;
						break;
				}

				if (turretScript.IsActive())
				{
					// Each turret icon is rotated by the turret's yaw, and the rotation is undone
					// before the range texture is drawn, so the range texture stays upright.
					UnityEngine.GUIUtility.RotateAroundPivot(turretRotation, rotationPivot);
					UnityEngine.Rect turretRect = new UnityEngine.Rect(positionOnMapX_2 - (16), positionOnMapY_2 - (16), 64, 64);
					UnityEngine.GUI.Label(turretRect, hackerTurretCurrentIcon);
					UnityEngine.GUIUtility.RotateAroundPivot(-turretRotation, rotationPivot);

					UnityEngine.Rect turretRangeRect = new UnityEngine.Rect(positionOnMapX_2 - (128), positionOnMapY_2 - (128), 256, 256);
					UnityEngine.GUI.Label(turretRangeRect, HackerTurretRangeIcon);
				}

			}

		}
	}
}
