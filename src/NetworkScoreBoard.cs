using UnityEngine;

/// <summary>
/// Both teams draw on one pool: every point one team gains is taken from the other, so the two
/// scores always sum to twice startingScore and a team loses when its score reaches zero.
/// </summary>
public class NetworkScoreBoard : MonoBehaviour {

	public GUISkin skin;
	public Texture2D winTexture;
	public Texture2D loseTexture;

	public Texture2D redTeamEnergyBarTexture;
	public Texture2D blueTeamEnergyBarTexture;

	private GUIText highscoreText;
	
	public int startingScore;
	
	private int redTeamScore;
	private int blueTeamScore;

	public Vector2 leftEnergyBarPos; //If on right energy bar models left side of bar
	public Vector2 rightEnergyBarPos; //if on right, models right side of bar
	public int energyBarHeight; 	
	public float energyBarMaxWidth; // max width both bars can be

	EnergyBar redTeamEnergyBar;
	EnergyBar blueTeamEnergyBar;

	public float barDropRatePerPoint; //higher value == faster drop

	private bool isLocalTeamBlue;

	public Vector2 redEnergyBarPos;
	public Vector2 blueEnergyBarPos;
	public GUIStyle redGuiStyle;
	public GUIStyle blueGuiStyle;

	private bool gameOver;


	//Used for floating up text that displays points earned to the player
	public Vector2 selfScoreEarnedTextLocation;
	public GUIStyle selfScoreEarnedTextStyle;
	
	public int totalScoreEarned;
	private string localPlayerName;

	//Script on same game object as score script that makes the floating tet
	private NetworkFlyUpText textFlyUpScript;

	//The node instance associated with local player. Used for mostly tracking stats
	NetworkPlayerNode playerInstance;

	NetworkPlayerConnectionInfo gameSetupScript;

	//these lights are used to give visual feedback
	//of the team score through ambient lighting
	//and key generator lights
	private float redColorMin;
	private float blueColorMin;

	public float maxRedAmbientLightColorOneToZero;
	public float maxBlueAmbientLightColorOneToZero;

	public Light redGeneratorLight;
	public Light blueGeneratorLight;

	//This is the color of the light,
	//Use a solid color because we are
	//lerping from a to c, and from b to c
	public Color redLightColor;
	public Color blueLightColor;
	private Color neutralColor;
	//this is the range of the lights
	//because they are lerping from a to average and a to zero (if you think about it)
	//This is the average of the two mins
	public float lightMaxRange;

	//This is the max intensity increase (how powerful the light is), this increase will happen over one
	//we can always scale up past one
	public float lightMaxIntensityIncreaseOverOne;
	
	public bool IsGameOver()
	{
		return gameOver;
	}

	//Sets up all the variables based on the team of the player instance spawned with this component on the networkManager game object
	void Awake()
	{
	
		if(Network.isClient || Network.isServer)
		{
			// If no connection info is found, the local team stays red by default and the later
			// call to OnGameFinished has nothing to call on.
			gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
			if(gameSetupScript != null)
			{
				playerInstance = gameSetupScript.GetNetworkPlayerNode(Network.player);
				localPlayerName = playerInstance.playerName;
				if(playerInstance.GetTeam() == Team.Red)
				{
					isLocalTeamBlue = false;
				}
				else if(playerInstance.GetTeam() == Team.Blue)
				{
					isLocalTeamBlue = true;
				}
			}
			else
			{
				print ("error!");
			}

			Color _ac = RenderSettings.ambientLight;
			neutralColor = _ac;
		
			// The neutral ambient red and blue channels are the floor that the leading team's tint
			// is added to.
			this.redColorMin = _ac.r;
			this.blueColorMin = _ac.b;

			highscoreText = GetComponent<GUIText>();
			highscoreText.enabled = false;
			
			// Both teams start level, so the red bar begins at half of energyBarMaxWidth.
			redTeamScore = startingScore;
			blueTeamScore = startingScore;

			redTeamEnergyBar = new EnergyBar((int)redEnergyBarPos.x,(int)redEnergyBarPos.y,energyBarHeight);
			blueTeamEnergyBar = new EnergyBar((int)blueEnergyBarPos.x,(int)blueEnergyBarPos.y,energyBarHeight);

			blueTeamEnergyBar.Scale(0.1f, blueTeamEnergyBar.GetWidth(), energyBarHeight, (int)energyBarMaxWidth , energyBarHeight);
			redTeamEnergyBar.Scale(0.1f, redTeamEnergyBar.GetWidth(), energyBarHeight, (int)energyBarMaxWidth , energyBarHeight);

			// Must come after the scores are set; the red width is worked out from redTeamScore.
			UpdateEnergyBars(true); //instantly set both red and blue bars to correct values based on current score


		}
	}

	void Start()
	{
		textFlyUpScript = gameObject.GetComponent<NetworkFlyUpText>();
	
	}
	
	void OnGUI()
	{
		if(redTeamEnergyBar != null && blueTeamEnergyBar != null)
		{
			GUI.skin = skin;
			
			// GUI coordinates are authored at the native resolution and scaled to the screen, so
			// the positions and widths here are in native pixels.
			GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0),Quaternion.identity, new Vector3(Screen.width / GUIGlobals.nativeHorizontalResolution, Screen.height / GUIGlobals.nativeVerticalResolution, 1));
			if(gameOver)
			{
				GUIStyle _backgroundStyle = new GUIStyle();
				bool _isPlayerWinner = false;
				// On an exact tie neither check passes, so a tied finish shows the lose texture.
				if(isLocalTeamBlue && blueTeamScore > redTeamScore)
				{
					_isPlayerWinner = true;
				}
				
				if(!isLocalTeamBlue && blueTeamScore < redTeamScore)
				{
					_isPlayerWinner = true;
				}
				
				if(_isPlayerWinner)
				{
					_backgroundStyle.normal.background = winTexture;
				}
				else
				{
					_backgroundStyle.normal.background = loseTexture;
				}
				Rect _backgroundRect = new Rect(0,0,GUIGlobals.nativeHorizontalResolution,GUIGlobals.nativeVerticalResolution);
				GUI.Label(_backgroundRect,"",_backgroundStyle);
			}
			
			
			// The blue label is drawn at full width first and the red bar is drawn over it, so the
			// blue share is whatever red does not cover.
			GUI.depth = 2;
			//DRAW ENERGY BARS
			Rect _blueEnergyBarRec = new Rect(blueEnergyBarPos.x,blueEnergyBarPos.y,energyBarMaxWidth,blueTeamEnergyBar.GetHeight());
			GUI.Label(_blueEnergyBarRec,"",blueGuiStyle);
			// Advances the red bar's scale animation by this frame's time, once a frame on the
			// repaint; only the red bar animates.
			if(Event.current.type == EventType.Repaint)
				redTeamEnergyBar.Update(0, 0, false, Time.deltaTime);
			Rect _redEnergyBarRec = new Rect(redEnergyBarPos.x,redEnergyBarPos.y,redTeamEnergyBar.GetWidth(),redTeamEnergyBar.GetHeight());
			GUI.Label(_redEnergyBarRec,"",redGuiStyle);
		
		}
	}
	
	//updates the local energy bar
	void UpdateEnergyBars(bool instant)
	{
		float _redBarHeight = energyBarHeight;
		
		int _currentWidth = redTeamEnergyBar.GetWidth();
		// Red's share of the pool as a width. Example: max 400, startingScore 1000, red 1500 gives
		// 400*1500/2000 = 300.
		int _newWidth = (int)(((float)energyBarMaxWidth * (float)redTeamScore) / ((float)startingScore * 2));
		
		// Growth gives a positive time and a drop gives a negative one, so barDropRatePerPoint
		// works on the width change in pixels, not on points.
		float _barDropTime = (_newWidth - _currentWidth) * barDropRatePerPoint;
		if(instant)
		{
			// A near-zero duration makes the bar snap to its new width.
			_barDropTime = 0.01f;
		}
		
		redTeamEnergyBar.Scale(_barDropTime,_currentWidth,(int)_redBarHeight,_newWidth,(int)_redBarHeight);
	}

	public void EarnTeamPoints(Team team, int pointsEarned)
	{		
		EarnTeamPoints(team, pointsEarned, true);
	}

	public void EarnTeamPoints(Team team, int pointsEarned, bool displayFlyUpText)
	{
		// Once the game is over, more points are ignored, so the finish is reported only once from
		// here.
		if(gameOver)
			return;

		// "+2000 [PLAYER NAME]" will float up from the center of the screen
		//game will be too cluttered if it floats up every time a player earns points		
		switch(team)
		{
		case Team.Red:
			redTeamScore += pointsEarned;
			blueTeamScore -= pointsEarned;
			// totalScoreEarned counts only points for the local player's team.
			if(!isLocalTeamBlue)
				totalScoreEarned += pointsEarned;
			break;
		case Team.Blue:
			blueTeamScore += pointsEarned;
			redTeamScore -= pointsEarned;
			if(isLocalTeamBlue)
				totalScoreEarned += pointsEarned;
			break;
		}

		if(displayFlyUpText)
		{
			Color _scoreTextColor = Color.red;
			if(isLocalTeamBlue)
				_scoreTextColor = Color.blue;
		
			// The fly-up colour follows the local player's team, not the team that scored.
			textFlyUpScript.RequestFlyUpText("+" + pointsEarned + " " + localPlayerName, _scoreTextColor, false);
		}

		UpdateEnergyBars(false);
		UpdateAmbientColor();
		// Others get absolute scores, not the change, so a client that receives it simply takes
		// the sender's totals.
		networkView.RPC("RPCUpdatePointScore", RPCMode.Others, redTeamScore, blueTeamScore);

		if(playerInstance != null)
		{
			playerInstance.TrackPoints(pointsEarned);
		}

		Team winningTeam = Team.None;
		// Red is checked first; if both scores were at or below zero, blue would win.
		if(redTeamScore <= 0)
		{
			print ("blue team wins");
			winningTeam = Team.Blue;
			gameOver = true;
		}
		else if(blueTeamScore <= 0)
		{
			print ("red team wins");
			winningTeam = Team.Red;
			gameOver = true;
		}

		//if the team has won, run the post-game events
		if(gameOver)
		{
			gameSetupScript.OnGameFinished(winningTeam);
		}

	}

	/// <summary>
	/// The leader's ambient channel and generator light grow with the square of its lead; the
	/// trailing light shrinks. A tie restores the neutral values.
	/// </summary>
	void UpdateAmbientColor()
	{
		if(redTeamScore > blueTeamScore)
		{
			float _maxRedScoreDifference = (float)redTeamScore - (float)startingScore;
			// Lead as a fraction of startingScore: 0 when level, 1 when red holds the whole pool.
			// Example: start 1000, red 1500 gives 0.5, squared to 0.25.
			float _amntDifferenceOfMaxScore = _maxRedScoreDifference / (float)startingScore;
			float _amntDifferenceOneToZeroPercent = _amntDifferenceOfMaxScore * _amntDifferenceOfMaxScore;
			Color _newColor = redLightColor;

			_newColor.r = (_amntDifferenceOneToZeroPercent)*maxRedAmbientLightColorOneToZero + redColorMin;
			
			RenderSettings.ambientLight = _newColor;
			
			//based off a percentage of how much
			//Red has lead, we are going to increase
			//this with maxer aka while geometry / pent up realness
			//the red light will have the range of A -> MAX
			float _redRange = (lightMaxRange/2)*_amntDifferenceOfMaxScore + (lightMaxRange/2);
			// Intensity runs from 1 to 1 + lightMaxIntensityIncreaseOverOne.
			float _redIntensity = (lightMaxIntensityIncreaseOverOne)*_amntDifferenceOfMaxScore + 1;
			
			//this the blue team is below the starting score
			//during this time, we want to lerp the range between maxRange and MIN
			//as the red team gains control over generators, we will lerp the blue lights down
			float _blueRange = (lightMaxRange/2)*(1-_amntDifferenceOfMaxScore);
			
			//If there is more percentage differene on this "slide" the more powerdl the opposing team is, so take that as a negative
			float _blueIntensity = (1-_amntDifferenceOneToZeroPercent);
			
			redGeneratorLight.range = _redRange;
			redGeneratorLight.intensity = _redIntensity;
			
			blueGeneratorLight.range = _blueRange;
			blueGeneratorLight.intensity = _blueIntensity;
		}
		else if(blueTeamScore > redTeamScore)
		{
			
			// These are int values, so the subtraction runs in integers before being stored as a
			// float; the division below is in floating point.
			float _maxBlueScoreDifference = blueTeamScore - startingScore;
			
			float _amntDifferenceOfMaxScore = _maxBlueScoreDifference / startingScore;
			
			float _amntDifferenceOneToZeroPercent = _amntDifferenceOfMaxScore * _amntDifferenceOfMaxScore;
			
			Color _newColor = blueLightColor;
			//add to the blue overall
			_newColor.b = (_amntDifferenceOneToZeroPercent * maxBlueAmbientLightColorOneToZero) + blueColorMin; //max point is maxBlue + blueMin
			// The green channel is scaled by the squared lead and added to the neutral green; red
			// is left as set in blueLightColor.
			_newColor.g = (_newColor.g * _amntDifferenceOneToZeroPercent) + neutralColor.g;
			RenderSettings.ambientLight = _newColor;
			
			//based off a percentage of how much
			//blue has lead, we are going to increase
			//this with maxer aka while geometry / pent up realness
			//the blue light will have the range of A -> MAX
			float _blueRange = (lightMaxRange/2)*_amntDifferenceOfMaxScore + (lightMaxRange/2);
			float _blueIntensity = (lightMaxIntensityIncreaseOverOne)*_amntDifferenceOfMaxScore + 1;
			
			//this the red team is below the starting score
			//during this time, we want to lerp the range between maxRange and MIN
			//as the blue team gains control over generators, we will lerp the red lights down
			float _redRange = (lightMaxRange/2)*(1-_amntDifferenceOfMaxScore);
			
			//If there is more percentage differene on this "slide" the more powerdl the opposing team is, so take that as a negative
			float _redIntensity = (1-_amntDifferenceOneToZeroPercent);
			
			redGeneratorLight.range = _redRange;
			redGeneratorLight.intensity = _redIntensity;
			
			blueGeneratorLight.range = _blueRange;
			blueGeneratorLight.intensity = _blueIntensity;
		}
		else
		{
			//reset to neutral
			RenderSettings.ambientLight = neutralColor;
			redGeneratorLight.range = lightMaxRange/2;
			redGeneratorLight.intensity = 1;
			blueGeneratorLight.range = lightMaxRange/2;
			blueGeneratorLight.intensity = 1;
			//this shows the result of a "tie" that should be temporary (i.e. nobody has equal base scores coming out of prepwork)
		}
	}

	
	/// <summary>
	/// Receives absolute scores from the peer that scored. The game-over check runs here too, so
	/// every peer reaches OnGameFinished, once: updates after the finish are ignored.
	/// </summary>
	[RPC]
	void RPCUpdatePointScore(int redTeamPts, int blueTeamPts)
	{
		if(gameOver)
			return;
		redTeamScore = redTeamPts;
		blueTeamScore = blueTeamPts;
		Team winningTeam = Team.None;
		if(redTeamScore <= 0)
		{
			winningTeam = Team.Blue;
			gameOver = true;
		}
		else if(blueTeamScore <= 0)
		{
			winningTeam = Team.Red;
			gameOver = true;
		}

		if(gameOver)
		{
			gameSetupScript.OnGameFinished(winningTeam);
		}

		UpdateEnergyBars(false);
		UpdateAmbientColor();
	}
	

	/// <summary>
	/// A bar with zero starting width; its size comes only from Scale calls.
	/// </summary>
	private class EnergyBar : GuiObject
	{
		public EnergyBar(int _posX, int _posY, int _height) : base("Energy Progress Bar",_posX,_posY,0,_height)
		{
		
		}
		
		public override void OnScaleFinished ()
		{

		}
	}
}
