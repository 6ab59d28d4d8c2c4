/*
This script displays a map (defined by a GUITexture)  of the battlefield and will 
display icons on the map showing players,flags and deployment locations, etc. 
*/
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws registered elements as icons over a map rectangle, mapping world x/z linearly from the
/// corner transforms onto miniMapSize.
/// </summary>
public class MiniMap2D : MonoBehaviour {
	public enum MiniMapDisplayType {
		Soldier,
		Pilot,
		HackerNode,
		HackerTurret,
		Unknown,
	}
	
	public GUIStyle miniMapGUIStyle;
	public Vector2 miniMapSize;
	public Vector2 miniMapPosition;
	//Used to determine the relative positions of objects in the world and in the map
	public Transform topLeftCornerInWorld;
	public Transform bottomLeftCornerInWorld;
	public Transform topRightCornerInWorld;
	public Transform bottomRightCornerInWorld;
	public int miniMapDepth;
	
	////////////////////////////////////////////
	//Local References
	private bool showMiniMap = false;
	private NetworkPlayerConnectionInfo gameSetupScript;
	private NetworkPlayerNode playerInstance;
	//This container stores all player/deployable/etc that have been registered to be displayed on the minimap
	//This container will be iterated to display the positions of the objects on the minimap
	private List<MiniMapElement> miniMapDisplayElements = new List<MiniMapElement>();
	
	public bool drawGizmos = false;
	////////////////////////////////////////////
	
	public Vector2 miniMapElementSize;
	public Texture2D defaultBlueIcon;
	public Texture2D defaultRedIcon;
	public Texture2D defaultNoIcon;
	
	private float mapWidthInWorld;
	private float mapHeightInWorld;
	
	//These are commands from the host client about whether or not to show enemy players and neutral deployables
	//on the minimap of this client.  The host client is the only one who will have the power to set these
	//flags.
	public bool showHostiles = false;
	public bool showNeutrals = false;
		
	void OnDrawGizmos () {
		if (drawGizmos) {
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(topLeftCornerInWorld.position,bottomLeftCornerInWorld.position);
			Gizmos.DrawLine(topLeftCornerInWorld.position,topRightCornerInWorld.position);
			Gizmos.DrawLine(bottomLeftCornerInWorld.position,bottomRightCornerInWorld.position);
			Gizmos.DrawLine(bottomRightCornerInWorld.position,topRightCornerInWorld.position);
		}
	}
	
	// Use this for initialization
	void Awake () {		
		//Get reference to connection info in order to get info about this player, along with
		//the game mode.  Always show in non puzzle mode
		if(Network.isServer || Network.isClient){
			gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
			if(gameSetupScript != null){
				playerInstance = gameSetupScript.GetNetworkPlayerNode(Network.player);
				// playerInstance is only assigned here; OnGUI reads its team, so the map must stay
				// hidden whenever this lookup did not run.
				if(playerInstance.GetGameMode() != GameMode.Puzzle){
					showMiniMap = true;
				}
			}
			
			// Only the top corners set width and only the left corners set height, so the map
			// assumes an axis-aligned rectangle in x/z. Equal x or z gives zero and the later
			// division yields infinity or NaN.
			mapWidthInWorld = topRightCornerInWorld.position.x - topLeftCornerInWorld.position.x;
			mapHeightInWorld = topLeftCornerInWorld.position.z - bottomLeftCornerInWorld.position.z;
		}	
		else {
			showMiniMap = false;	
		}	
	}
	
	/// <summary>
	/// Duplicates are not checked, so adding the same element twice draws it twice; Remove drops
	/// only one occurrence.
	/// </summary>
	public void DisplayOnMiniMap(MiniMapElement element){
		miniMapDisplayElements.Add(element);	
	}
	
	public void RemoveFromMiniMap(MiniMapElement element){
		miniMapDisplayElements.Remove(element);	
	}
	
	public Texture2D GetDefaultIcon(Team team){
		switch(team){
		case Team.Red:
			return defaultRedIcon;
		case Team.Blue:
			return defaultBlueIcon;
		default:
			return defaultNoIcon;
		}
	}
	
	private bool IsInvalidElement(MiniMapElement element){
		if(element == null||!element.HasValidPosition()){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The GUI matrix scales native-resolution coordinates to the screen, so all positions and
	/// sizes here are in native units.
	/// </summary>
	void OnGUI () {
		if(showMiniMap){
			//Set up GUI Stuff
			Vector3 noTrans = new Vector3(0.0f,0.0f,0.0f);
			Matrix4x4 translateToZeroMat = Matrix4x4.TRS(noTrans,Quaternion.identity,new Vector3((Screen.width/GUIGlobals.nativeHorizontalResolution),(Screen.height/GUIGlobals.nativeVerticalResolution),1.0f));
			GUI.matrix = translateToZeroMat;
			GUI.depth = 1 + miniMapDepth;
			
			Rect miniMapArea = new Rect(miniMapPosition.x, miniMapPosition.y,miniMapSize.x,miniMapSize.y);
			GUI.Label (miniMapArea , "" ,miniMapGUIStyle);

			bool needToCleanUpElements = false;
			// Invalid entries are only flagged here, because removing from the list inside foreach
			// would throw.
			foreach(MiniMapElement element in miniMapDisplayElements){
				if(element == null||!element.HasValidPosition()){
					needToCleanUpElements = true;
					continue;	
				}
				//Check to see if team status of this object is appropriate
				bool checkTeamStatus = true;
				// Neutrals need both the element's own flag and the host's showNeutrals; anything
				// not on the local player's team counts as hostile.
				if(element.team == Team.Neutral){
					if(!element.showIfNeutral||!showNeutrals){
						checkTeamStatus = false;	
					}
				} else if(element.team != playerInstance.GetTeam() ){
					if(!showHostiles){
						checkTeamStatus = false;
					}
				}
				
				if(checkTeamStatus && element.displayOnMiniMap){
					Vector3 pos = element.GetPosition();
					Vector3 delta = pos - topLeftCornerInWorld.position; 
					float xOffset = (delta.x/(mapWidthInWorld)) * miniMapSize.x;
					// World z grows upward while GUI y grows downward, hence the negation.
					// Example: 50 units south of the top edge on a 200-unit map with a 160-pixel
					// map gives yOffset 40.
					float yOffset = ((-1.0f * delta.z)/(mapHeightInWorld)) * miniMapSize.y;
					float xGoalPos = miniMapPosition.x + xOffset;
					float yGoalPos = miniMapPosition.y + yOffset;
					Vector2 iconSize = miniMapElementSize;
					if(element.HasCustomIcons()){
						iconSize = element.GetIconSize();
					}
					// Centres the icon on the plotted point instead of putting its top-left corner
					// there.
					float xRectPos = xGoalPos - (iconSize.x/2.0f);
					float yRectPos = yGoalPos - (iconSize.y/2.0f);
					Rect goalRect = new Rect(xRectPos,
						yRectPos,
						iconSize.x,
						iconSize.y);
					if(element.HasCustomIcons()){
						//This code rotates the icon
						Matrix4x4 oriMat = GUI.matrix;	
						// RotateAroundPivot works in screen space, so the pivot is scaled by the
						// same factor as the GUI matrix; for 1280 wide over 640 native, x 100
						// becomes 200.
						Vector2 rotPivot = new Vector2(xGoalPos*Screen.width/GUIGlobals.nativeHorizontalResolution,yGoalPos*Screen.height/GUIGlobals.nativeVerticalResolution);							
						GUIUtility.RotateAroundPivot(element.Get2DRotation(),rotPivot);
						
						GUI.Label (goalRect, element.GetIcon());
						
						// Restores the matrix so the rotation does not carry over to later icons.
						GUI.matrix = oriMat;
					}else {
						GUI.Label (goalRect, GetDefaultIcon(element.team));
					}
				}
			}
			
			//Clean up removed elements only after current loop has finished
			if(needToCleanUpElements){
				miniMapDisplayElements.RemoveAll(IsInvalidElement);
			}
		}
	}
}
