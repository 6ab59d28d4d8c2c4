/*
 * Draws the hacker's screen with Unity's immediate-mode GUI, scaled from a native resolution to
 * the window. OnStart must run first, since it stores the player script and creates the progress
 * bar. Each OnGUI pass reads the player's state, team and location to pick base, overlay and tag
 * images, then draws them in layers. The layers are the booted message, damage flash, progress
 * bar, fight countdown and scores, level ring, main button and level-up text. The pass also
 * switches the puzzle off and on during the fight countdown. When a progress bar scale finishes,
 * the bar calls back into the player script's OnProgressBarUpdated.
 */
using UnityEngine;
using System.Collections;

public class HackerGui : GuiManager {

	public GUISkin hackerGUISkin;

	public int progressBarPosX;
	public int progressBarPosY;
	public int progressBarWidth;
	public int progressBarHeight;

	public Texture2D progressBarImage;

	public Texture2D LoggedinBaseImageBlue;
	public Texture2D loggedinBaseImageRed;

	public Texture2D LoggedinOverlayImageBlue;
	public Texture2D LoggedinOverlayImageRed;	

	public Texture2D LoggedoutBaseImageBlue;
	public Texture2D LoggedoutBaseImageRed;	

	public Texture2D LoggedoutOverlayImageBlue;
	public Texture2D LoggedoutOverlayImageRed;	

	public Texture2D FightingOverlayImageBlue;
	public Texture2D FightingOverlayImageRed;	

	public Texture2D HackerFightWinImage;
	public Texture2D HackerBootedImage;
	/// <summary>
	/// Read at indices 2, 1 and 0 as the countdown runs, so at least three images are needed.
	/// </summary>
	public Texture2D[] HackerFightCountDownImages;

	public Texture2D RedBaseTag;
	public Texture2D BlueBaseTag;
	public Texture2D RedMidTag;
	public Texture2D BlueMidTag;
	public Texture2D RedUnlockTag;
	public Texture2D BlueUnlockTag;

	public int MainButtonPosX;
	public int MainButtonPosY;
	public int MainButtonWidth;
	public int MainButtonHeight;
	public string MainButtonText;

	public GUIStyle LevelPanelStyle;

	public GUIStyle LogoutButtonNormalStyle;
	public GUIStyle LogoutButtonAttackedStyle;
	public GUIStyle LogoutButtonRefreshStyle;

	public GUIStyle ChallengerNameStyle;

	private NetworkPuzzlePlayerScript playerScript;
	private ProgressBar progressBar;
	/// <summary>
	/// These keep the last chosen images. In the Leveling state neither switch assigns them, so the
	/// previous pass's images are drawn.
	/// </summary>
	private Texture2D baseImage;
	private Texture2D overlayImage;
	private Texture2D tagImage;
	private GUIStyle logoutButtonStyle;

	//health damage stuff
	public GUIStyle DamageOverlayStyle;
	/// <summary>
	/// Zero means no damage flash. A positive value is the time elapsed since the last hit.
	/// </summary>
	private float healthTimer;
	public float healthDamageGUI_duration;

	//messages
	public Vector2 levelUpMessagePosition;
	public Vector2 levelUpMessageSize;
	
	public IEnumerator OnStart(NetworkPuzzlePlayerScript _playerScript)
	{
		playerScript = _playerScript;

		// The arguments are position and height only. The bar starts with zero width and stays
		// empty until UpdateProgressBar scales it.
		progressBar = new ProgressBar(progressBarPosX, progressBarPosY, progressBarHeight, this);
		guiObjects.Add(progressBar);

		yield return new WaitForSeconds(0.05f);
	}
	
	// overridden method from GuiManager
	// called OnGUI() of this parent object
	public override void OnGUI()
	{
        // Every rect below is in native-resolution coordinates, and the matrix scales them to the
        // actual screen.
        GUI.skin = hackerGUISkin;

		//set the Hacker's matrix on top of the Global matrix
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0),
                                   Quaternion.identity,
                                   new Vector3(Screen.width / GUIGlobals.nativeHorizontalResolution, Screen.height / GUIGlobals.nativeVerticalResolution, 1));

		// The state is read once for the image and layout choices. The level-up check at the end
		// reads it again, so it sees a state changed by a click earlier in the pass.
		HackerStateEnum currentState = playerScript.GetState();

		switch (currentState)
		{
		case HackerStateEnum.Harvesting:
		case HackerStateEnum.UnderFire:
		case HackerStateEnum.HFighting:
			// Tag colours follow the owning team as seen by this player. For example, a red player
			// at the enemy base gets BlueBaseTag, and a blue player there gets RedBaseTag.
			if (playerScript.GetTeam() == Team.Red)
			{
				baseImage = loggedinBaseImageRed;
				if (playerScript.GetIsAtBase())
				{
					tagImage = RedBaseTag;
				}
				else if (playerScript.GetIsAtEnemyBase())
				{
					tagImage = BlueBaseTag;
				}
				else if (playerScript.GetIsAtUnlockable())
				{
					tagImage = RedUnlockTag;
				}
				else
				{
					tagImage = RedMidTag;
				}
			}
			else
			{
				baseImage = LoggedinBaseImageBlue;
				if (playerScript.GetIsAtBase())
				{
					tagImage = BlueBaseTag;
				}
				else if (playerScript.GetIsAtEnemyBase())
				{
					tagImage = RedBaseTag;
				}
				else if (playerScript.GetIsAtUnlockable())
				{
					tagImage = BlueUnlockTag;
				}
				else
				{
					tagImage = BlueMidTag;
				}
			}

			if (currentState == HackerStateEnum.HFighting)
			{
				if (playerScript.GetTeam() == Team.Red)
				{
					overlayImage = FightingOverlayImageRed;
				}
				else
				{
					overlayImage = FightingOverlayImageBlue;
				}
			}
			else
			{
				if (playerScript.GetTeam() == Team.Red)
				{
					overlayImage = LoggedinOverlayImageRed;
				}
				else
				{
					overlayImage = LoggedinOverlayImageBlue;
				}
			}

			break;

		case HackerStateEnum.LoggedOut:
		case HackerStateEnum.Booted:

			if (playerScript.GetTeam() == Team.Red)
			{
				baseImage = LoggedoutBaseImageRed;
				overlayImage = LoggedoutOverlayImageRed;
			}
			else
			{
				baseImage = LoggedoutBaseImageBlue;
				overlayImage = LoggedoutOverlayImageBlue;
			}

			break;
		}

		GUI.depth = 4 + playerScript.baseDepth;

		//booted message
        if (currentState == HackerStateEnum.Booted && playerScript.GetTimerTime() <= 3)
        {
			// The booted image shows only for the first three seconds of the timer after booting.
			Rect bootedRect = new Rect(0, 150, 2048, 2048);
            GUI.Label(bootedRect, HackerBootedImage);
        }

		Rect rect = new Rect(1, 1, 1280, 1024);
		GUI.Label(rect, baseImage);

		// damage overlay
		
		//Begin Health Damage Stuff
		if(healthTimer>0 && Event.current.type == EventType.Repaint)
			healthTimer+=Time.deltaTime;
		
		// OnBeingShot sets the timer to a small positive value to start it; it then counts up once
		// a frame, on the repaint, and drops back to 0 once it passes healthDamageGUI_duration.
		if(healthTimer>0 && healthTimer<healthDamageGUI_duration)
		{
			// Counting only on Repaint matters because OnGUI also runs for layout and input
			// events, and counting those would end the flash early.
			Rect healthOvRect = new Rect(0,0,GUIGlobals.nativeHorizontalResolution, GUIGlobals.nativeVerticalResolution);
			GUI.Label(healthOvRect, "", DamageOverlayStyle);
		}
		else 
		{
			// This also covers the idle case: the timer stays 0 until the next hit.
			healthTimer = 0;
		}
		//End Health Damage Stuff

		GUI.depth = 3 + playerScript.baseDepth;

		//progress bar
		switch (currentState)
		{
		case HackerStateEnum.Harvesting:
		case HackerStateEnum.UnderFire:
		case HackerStateEnum.HFighting:
			// The rect uses the bar's current animated size, so the bar grows or shrinks while a
			// scale runs.
			Rect progressBarRect = new Rect(progressBar.GetPosX(), progressBar.GetPosY(), progressBar.GetWidth(), progressBar.GetHeight());
			GUI.Label(progressBarRect, "", defaultGuiStyle);

			//tag image
			Rect tagPosRect = new Rect(1130, 960, 250, 84);
			GUI.Label(tagPosRect, tagImage);

			break;
		}
		
		GUI.depth = 2 + playerScript.baseDepth;


		Rect overlayRect = new Rect(1, 1, 1280, 1024);
		GUI.Label(overlayRect, overlayImage);

		//hacker fight won message
		if (currentState == HackerStateEnum.Harvesting && playerScript.GetIsFromHackerFight() && playerScript.GetTimerTime() <= 2)
		{
			// The fight-won image uses the same panel area as the countdown, shown for two
			// seconds.
			Rect hackerFightWinRect = new Rect(60, 330, 512, 512);
			GUI.Label(hackerFightWinRect, HackerFightWinImage);
		}
		//only during hacker fight
		else if (currentState == HackerStateEnum.HFighting) 
		{
			// Timer 0–1 shows image 2, 1–2 image 1 and 2–3 image 0, each with the challenger's
			// name drawn over it. Disabling on each pass keeps the puzzle off through the
			// countdown.
			if(playerScript.GetTimerTime() < 1)
			{
				playerScript.SetBejeweledDisable();
				Rect hackerFightImageRect = new Rect(60, 330, 512, 512);
				GUI.Label(hackerFightImageRect, HackerFightCountDownImages[2]);

				Rect nameRect = new Rect(60, 330, 512, 512);
				GUI.Label(nameRect, playerScript.GetChallengerName(), ChallengerNameStyle);
			}

			else if (playerScript.GetTimerTime() < 2)
			{
				playerScript.SetBejeweledDisable();
				Rect hackerFightImageRect = new Rect(60, 330, 512, 512);
				GUI.Label(hackerFightImageRect, HackerFightCountDownImages[1]);

				Rect nameRect = new Rect(60, 330, 512, 512);
				GUI.Label(nameRect, playerScript.GetChallengerName(), ChallengerNameStyle);
			}
			
			else if (playerScript.GetTimerTime() < 3)
			{
				playerScript.SetBejeweledDisable();
				Rect hackerFightImageRect = new Rect(60, 330, 512, 512);
				GUI.Label(hackerFightImageRect, HackerFightCountDownImages[0]);

				Rect nameRect = new Rect(60, 330, 512, 512);
				GUI.Label(nameRect, playerScript.GetChallengerName(), ChallengerNameStyle);
			}

			else
			{
				// This restarts only on the first pass that finds the puzzle disabled, as
				// HFightingState.OnTimerTick does past three seconds, so whichever runs first does
				// the restart.
				if(!playerScript.GetBejeweledEnabled())
				{
					playerScript.RestartBejeweled();
				}

				playerScript.SetBejeweledEnable();
			}

			//red score
			Rect redScoreRect = new Rect(16, 840, 100, 100);
			// The button is used as a score display, and its click result is ignored.
			GUI.Button(redScoreRect, playerScript.GetRedHackerFightScore().ToString(), LevelPanelStyle);

			//blue score
			Rect blueScoreRect = new Rect(530, 840, 100, 100);
			GUI.Button(blueScoreRect, playerScript.GetBlueHackerFightScore().ToString(), LevelPanelStyle);
		}

		GUI.depth = 2 + playerScript.baseDepth;

		// level ring
		Rect levelRect = new Rect(14, 932, 80, 80);
		// The level ring is drawn in every state.
		GUI.Box(levelRect, playerScript.GetLevel().ToString(), LevelPanelStyle);
		
		// logout button

		switch (currentState)
		{
		case HackerStateEnum.Harvesting:
		case HackerStateEnum.UnderFire:
		case HackerStateEnum.HFighting:
			// The style signals what a click does. In harvesting and under fire, the states'
			// OnMainButtonClicked logs out; in a fight, HFightingState restarts the puzzle
			// instead.
			if (currentState == HackerStateEnum.Harvesting)
			{
				logoutButtonStyle = LogoutButtonNormalStyle;
			}
			else if (currentState == HackerStateEnum.UnderFire)
			{
				logoutButtonStyle = LogoutButtonAttackedStyle;
			}
			else
			{
				logoutButtonStyle = LogoutButtonRefreshStyle;
			}
			
			Rect logoutRect = new Rect(MainButtonPosX, MainButtonPosY, MainButtonWidth, MainButtonHeight);
			if(GUI.Button(logoutRect, " ", logoutButtonStyle))
			{
				playerScript.OnMainButtonClicked();
			}

			break;
		}

		//level up message
		if (playerScript.GetState() == HackerStateEnum.Leveling)
		{
			// The level-up text shows the level that was already raised on entering Leveling.
			Rect levelUpMessageRect = new Rect(levelUpMessagePosition.x, levelUpMessagePosition.y, levelUpMessageSize.x, levelUpMessageSize.y);
			GUI.Label (levelUpMessageRect, playerScript.GetLevel().ToString(), "HackerLevelUp_1");
		}
	}
	
	public void OnBeingShot()
	{
		// Any positive value starts the flash on the next OnGUI pass, and a hit during a flash
		// restarts it from near zero.
		healthTimer = 0.005f;
	}

	public void UpdateProgressBar(float _current, float _max, double run_length)
	{
		// Calls made before OnStart has created the bar are dropped.
		if (progressBar == null)
		{
			return;
		}

		// reposition the progress bar based on current value
		int progressBarNativeHeight = progressBarHeight;
		int progressBarCurrentWidth = progressBar.GetWidth();
		// The target width is the full width scaled by the progress fraction. For example, a full
		// width of 400 with current 30 and max 120 gives 100.
		int newProgressBarWidth = (int)((float)progressBarWidth * _current / _max);
		// The bar animates from its current width to the new one over run_length, with the height
		// kept. OnScaleFinished fires afterward, so the state's zero-progress and max-progress
		// checks run only when the animation ends.
		progressBar.Scale(run_length, progressBarCurrentWidth, progressBarNativeHeight, newProgressBarWidth, progressBarNativeHeight);
	}

	public void SendProgressBarUpdated()
	{
		playerScript.OnProgressBarUpdated();
	}

	/// <summary>
	/// Bridges the generic GuiObject scale-finished event back to this HackerGui.
	/// </summary>
	private class ProgressBar : GuiObject
	{
		private HackerGui hackerGui;

		public ProgressBar(int _posX, int _posY, int _height, HackerGui _hackerGui) 
			: base("Progress Bar", _posX, _posY, 0, _height)
		{
			hackerGui = _hackerGui;
		}

		public override void OnScaleFinished()
		{
			hackerGui.SendProgressBarUpdated();
		}
	}
}
