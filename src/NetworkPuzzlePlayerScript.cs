/*
 * Runs the puzzle-side hacker player in a networked match. It holds the player's level, progress
 * bar, per-node lockout counters and current hacker node, and it passes each gameplay event to
 * whichever HackerState object is current. Most changes go through a public method that sends a
 * networkView RPC, and the matching [RPC] method does the work on each copy, so all peers keep the
 * same level, progress, node and state. PlayerScriptStartup has to run first because it builds the
 * state objects and finds the shared managers. SetLocalPlayerForComponents then turns on the
 * board, GUI and minimap on the owning client, and DisableRemoteComponents turns them off on
 * remote copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkPuzzlePlayerScript : NetworkPlayerScript
{
	
	// UPGRADABLE VARIABLES
	public float ProgressDropRate = 1f;
	public float DamageModifier = 0.5f;
	public float HighDamageModifier = 0.25f;	
	public float HighDamageThreshold = 7;
	public double ShotCooldownPeriod = 5;
	public int LockoutLength = 20;
	public int RetreatLength = 60;
	public int LogoutLength = 30;
	public bool hasConstantProgressDecrease = true;
	public float DamageIncreasePerLevel = 0.2f;
	public float pointsMultiplier = 1.0f;
	public float LevelScoreMultiplier = 0.866f;
	/// <summary>
	/// maxProgress is BaseLevelPoint + LevelPointModifier * (level - 1). With the defaults, level 1
	/// gives 100 and level 5 gives 180.
	/// </summary>
	public int BaseLevelPoint = 100;
	public int LevelPointModifier = 20;
	/// <summary>
	/// ApplyLevelUpItem clamps to this level; a boot subtracts BootedLevelDrop but never goes below
	/// level 1.
	/// </summary>
	public int LevelCap = 10;
	public int BootedLevelDrop = 1;
	public double LevelingLength = 15;
	
	// For synching on start up
	private bool isLocalPlayer;
	private bool isBejeweledEnabled;
	private bool isFromHackerFight;
    private bool isMinimapExpanded;  // Share with every clients

	// Hacker stats
	private int level;
	/// <summary>
	/// Starts at half of maxProgress, and PumpProgress keeps it at or below maxProgress. In
	/// RPCTakeDamage, reaching 0 while logged in boots the player.
	/// </summary>
	private float currentProgress;
	private float maxProgress;
	private double elapsedTime;
		
	// Timing Related
	private double secondTime;
	private double timerTime;
	/// <summary>
	/// Adds up frame time until it passes one second. Update then fires a tick and sets it back to
	/// zero.
	/// </summary>
	private double deltaTime;
    	
	// Hacker fight score related
	private int hackerFightScore;
	
	/// <summary>
	/// Set only on the local copy. DisableRemoteComponents reads the components into locals, so on
	/// remote copies these fields stay null, and the RPC handlers check for null before using them.
	/// </summary>
	private Bejeweled bejeweled;
	private HackerGui hackerGui;
	/// <summary>
	/// Update lowers each value by one per second, and values never go below 0.
	/// </summary>
	private Dictionary<int, int> nodeLockoutTimes; // <Node Id, lockout counter>  
	private GameObject[] hackerNodes;
	private GameObject currentNode;
	private NetworkHackerNodeScript currentNodeScript;
	private NetworkScoreBoard theScoreBoard;

	//HackerState Stuff
	private HarvestingState harvesting;
	private LoggedOutState loggedOut;
	private HFightingState hFighting;
	private UnderFireState underFire;
	private BootedState booted;
	private LevelingState leveling;
	private HackerState state;
	
	// Item related
	private bool timeStopped;
	private Network_ItemManager itemManager;

	// Audio Related
	public AudioClip itemCollectSound;
	public AudioClip levelUpSound;
	public AudioClip levelDownSound;
	public AudioClip logoutSound;
	public AudioClip loginSound;
	public AudioClip bootedSound;
	public AudioClip matchSound;

	// UI Related
	private NetworkFlyUpText textFlyUpScript;
	private NetworkPlayerConnectionInfo gameSetupScript;	
	public int baseDepth = -700; // Abs this value for local
	public Vector3 mousePosOffset = new Vector3(0, 0, 10); // offset of cursor for jewels
	
	// progress bar speed
	public float progressBarUpdateSpeed = 3;	
	
	// status can be changed
	public HackerStateEnum GetState()
	{
		return state.GetState();
	}

	public void OnTimerTick()
	{
		state.OnTimerTick();
	}

	public bool OnBeingShot( float _damage, NetworkPlayer damageDealer ) 
	{
		return state.OnBeingShot( _damage, damageDealer );
	}

	public void OnReceivedHFight( string _challengerName )
	{
		state.OnReceivedHFight( _challengerName );
	}

	public void OnReceivedHFightWin()
	{
		state.OnReceivedHFightWin();
	}

	public void OnReceivedHFightLose()
	{
		state.OnReceivedHFightLose();
	}

	public void OnJewelDestroyed(int _count, JewelType _type)
	{
		state.OnJewelDestroyed(_count, _type);
	}

	public void OnMainButtonClicked()
	{
		state.OnMainButtonClicked();
	}

	public void OnNodeLegendClicked( GameObject _pickedHackerNode )
	{
		state.OnNodeLegendClicked(_pickedHackerNode);
	}
	
	public void OnProgressBarUpdated()
	{
		state.OnProgressBarUpdated();
	}
	
	/// <summary>
	/// Does nothing if there is no player node. The jewel colour picks the game mode of the item.
	/// </summary>
	public void SpawnItem( JewelType type, bool isPremium )
	{
		NetworkPlayerNode playerNode = GetPlayerNode();
		if( playerNode != null ){
			itemManager.AddRandomItem( playerNode.GetTeam(), GetGameModeFromJewelType( type ), isPremium, playerNode );
			AudioSource.PlayClipAtPoint( itemCollectSound, transform.position );
		}
	}
	
	/// <summary>
	/// Orange maps to FPS, Green to Racer and Purple to Puzzle; any other colour maps to
	/// GameMode.None.
	/// </summary>
	private GameMode GetGameModeFromJewelType( JewelType type )
	{
		switch( type )
		{
			case JewelType.Orange:
				return GameMode.FPS;
			case JewelType.Green:
				return GameMode.Racer;
			case JewelType.Purple:
				return GameMode.Puzzle;
			default:
				return GameMode.None;
		}
	}
	
	public void PlayMatchSound(){
		AudioSource.PlayClipAtPoint( matchSound, transform.position );
	}
	
	public void PopulateHackerNodes()
	{
		// Every tagged node needs a NetworkHackerNodeScript and an id of its own. A rebuilt list
		// keeps the lockout counters of the nodes already known.
		hackerNodes = GameObject.FindGameObjectsWithTag("HackerNode");
		if( nodeLockoutTimes == null ) nodeLockoutTimes = new Dictionary<int, int>();
		
		foreach(GameObject hackerNode in hackerNodes)
		{
			int hackerNodeId = hackerNode.GetComponent<NetworkHackerNodeScript>().NodeId;		
			if( !nodeLockoutTimes.ContainsKey( hackerNodeId ) ) nodeLockoutTimes.Add( hackerNodeId, 0);
		} 		
	}
	
	/// <summary>
	/// Runs on copies that another client owns. The node list is still built because
	/// RPCResetLockoutCounter and RPCSetCurrentNodeWithId read it on every peer.
	/// </summary>
	public override void DisableRemoteComponents()
	{ 
		Bejeweled bejeweled = GetComponent<Bejeweled>();
		HackerGui hackerGui = GetComponent<HackerGui>();	
		
		bejeweled.enabled = false;
		hackerGui.enabled = false;
		transform.Find("Minimap").gameObject.active = false;
		transform.Find("MainCamera").gameObject.active = false;
		
		PopulateHackerNodes();		
	}
	
	public override void SetLocalPlayerForComponents()
	{ 
		// Update checks this flag, so once it is set the one-second tick loop starts on this
		// client.
		isLocalPlayer = true;
		
		bejeweled = GetComponent<Bejeweled>();
		hackerGui = GetComponent<HackerGui>();
		// The node list is filled before the coroutines start, since the GUI and minimap get
		// `this` and may read the nodes.
		PopulateHackerNodes();
		currentNode = null;
		theScoreBoard = GameObject.Find("Generalscripts").GetComponent<NetworkScoreBoard>();
		
		hackerGui.enabled = true;
		bejeweled.enabled = true;
		transform.Find ("Minimap").gameObject.active = true;
	
		StartCoroutine(hackerGui.OnStart(this));
		StartCoroutine(bejeweled.OnStart(this));
		StartCoroutine(transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().OnStart(this));
		
		// Matches the wide, centred minimap view set below, which is the same view RPCSetState
		// uses for LoggedOut.
		state = loggedOut;
		
		if( transform.Find ("Minimap").gameObject.active ){
			transform.Find ("Minimap").gameObject.camera.rect 			= new Rect( 0f, 0f, .99f, .8f );
			transform.Find ("Minimap").gameObject.camera.orthographicSize = 120;
			transform.position = new Vector3( 0, 200, 0	);
			transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().PopulatePlayerObjects();
			transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( true );
		}
	}
	
	/// <summary>
	/// With the defaults this gives level 1, maxProgress 100 + 20 * 0 = 100 and currentProgress 50.
	/// </summary>
	public override void PlayerScriptStartup()
	{
		level						= 1;
		maxProgress 				= BaseLevelPoint + LevelPointModifier * (level - 1);
		currentProgress				= maxProgress / 2;
		timerTime 					= 0;
		deltaTime 					= 0;
		hackerFightScore	 		= 0;
		
		SetKillableObjectType( KillableObjectType.FriendlyPuzzle, KillableObjectType.EnemyPuzzle );	

		harvesting			= 	new HarvestingState(this);
		loggedOut			= 	new LoggedOutState(this);
		hFighting			= 	new HFightingState(this);
		underFire			= 	new UnderFireState(this);
		booted				= 	new BootedState(this);
		leveling			= 	new LevelingState(this);
		
		// Each new hacker starts logged out, so the first state change comes from the state
		// objects through SetState.
		state				= 	loggedOut;
		
		itemManager = HelperFunctions.FindObjectOfType<Network_ItemManager>();
		textFlyUpScript = HelperFunctions.FindObjectOfType<NetworkFlyUpText>();
		gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
	}
	
	public void Update()
	{
		// Only the owner ticks. Remote copies get their state, progress and lockouts through RPCs.
		if( !isLocalPlayer ) return;
		
		timerTime += Time.deltaTime;
		deltaTime += Time.deltaTime;
		
		// Frames of 0.4, 0.4 and 0.3 seconds add up to 1.1, which fires one tick. The extra 0.1 is
		// dropped when deltaTime is set to zero.
		if (deltaTime > 1)
		{
            // This OnTimerTick are for the Canvas UI
			OnTimerTick();		
			
            // This are the lockout counters. Each node has each
			foreach( GameObject hackerNode in hackerNodes )
			{
				int hackerNodeId = hackerNode.GetComponent<NetworkHackerNodeScript>().NodeId;
				// A counter of 5 becomes 4; a counter of 1 becomes 0; a counter of 0 stays 0.
				if( nodeLockoutTimes[hackerNodeId] >= 2 )
				{
					nodeLockoutTimes[hackerNodeId] -= 1;
				} else {
					nodeLockoutTimes[hackerNodeId] = 0;
				}
			}
			deltaTime = 0;
		}
	}
	
	public string GetChallengerName()
	{
		// Needs a current node, since currentNodeScript is null after RPCLogout.
		return currentNodeScript.GetChallengerName();
	}
	
	public bool GetIsTimeStopped()
	{
		return timeStopped;
	}
	
	public void ResetLockoutCounter( int length )
	{	
		// Every peer sets the counter for the node that its own copy of this player holds. If no
		// node is set, the call does nothing.
		networkView.RPC ("RPCResetLockoutCounter", RPCMode.All, length );
	}
	
	[RPC]void RPCResetLockoutCounter( int length )
	{	
		if(currentNode != null){
    		int nodeId = currentNode.GetComponent <NetworkHackerNodeScript>().NodeId;
    		nodeLockoutTimes[nodeId] = length;
		}
	}
	
	public int GetLockoutCounterValue( int nodeId )
	{
		// Throws KeyNotFoundException for an id that PopulateHackerNodes has not seen.
		return nodeLockoutTimes[nodeId];
	}
	
	public void ResetMaxProgress()
	{		
		networkView.RPC ("RPCResetMaxProgress", RPCMode.All);
	}
	
	[RPC]void RPCResetMaxProgress()
	{
		// Uses the level this copy holds now and leaves currentProgress as it is. Level 3 gives
		// 100 + 20 * 2 = 140 with the defaults.
		maxProgress = BaseLevelPoint + LevelPointModifier * (level - 1);
	}

	public void SubmitPoints (int _points)
	{
		// The score is rounded up: 7 points at a multiplier of 1.5 is 10.5, which becomes 11.
		int scoreToAdd = (int)System.Math.Ceiling (_points * pointsMultiplier);
		theScoreBoard.EarnTeamPoints (GetTeam (), scoreToAdd, false);
		
		if( textFlyUpScript != null ){
			// The score shows twice: in white at the last destroyed match for this player, and in
			// the team colour with the player's name for the others.
			Color teamColor = Color.red;
			if ( GetTeam() == Team.Blue ) teamColor = Color.blue;
			Vector3 centerPos = new Vector3((float)bejeweled.GetPosXFromLastDestroyedMatch(), (float)bejeweled.GetPosYFromLastDestroyedMatch(), 0);
			
			textFlyUpScript.RequestFlyUpText( "+"+scoreToAdd, Color.white, centerPos, 
						textFlyUpScript.flyUpTextEndLocation, NetworkFlyUpText.FlyUpTextMode.Self);	
			textFlyUpScript.RequestFlyUpText( "+"+scoreToAdd+" "+thisName, teamColor, textFlyUpScript.flyUpTextStartLocation, 
						textFlyUpScript.flyUpTextEndLocation, NetworkFlyUpText.FlyUpTextMode.Others);	
		}		
	}
	
	public int GetRedHackerFightScore()
	{
		return currentNode.GetComponent<NetworkHackerNodeScript>().GetRedHackerFightScore();
	}
	
	public int GetBlueHackerFightScore()
	{
		return currentNode.GetComponent<NetworkHackerNodeScript>().GetBlueHackerFightScore();
	}
	
	/// <summary>
	/// Changes only this copy's progress; no RPC is sent.
	/// </summary>
	public void DecreaseProgress() 
	{
		// certain items can stop the decrease of progress
		if( timeStopped ) 
			return;
			
		if( !hasConstantProgressDecrease ) 
			return;
	
		// At the default rate, level 3 drains 3 per tick, and level 8 would drain 8 but is held to
		// 5.
		float decreaseProgress = level * ProgressDropRate;
		if( decreaseProgress > 5 ) 
			decreaseProgress = 5;
	
		currentProgress -= decreaseProgress;
		if( hackerGui != null ){
			hackerGui.UpdateProgressBar( currentProgress, maxProgress, progressBarUpdateSpeed );
		}
	}
	
	public void PumpProgress(int _addValue) {
		// With maxProgress 100, 90 + 25 stops at 100.
		currentProgress += _addValue;
		
		if (currentProgress > maxProgress) {
			currentProgress = maxProgress;
		}
	
		if( hackerGui != null ){
		    hackerGui.UpdateProgressBar(currentProgress, maxProgress, progressBarUpdateSpeed);
		}
	}	
	
	public void ResetTimer()
	{	
		networkView.RPC ("RPCResetTimer", RPCMode.All );
	}
	
	[RPC]void RPCResetTimer()
	{
		timerTime = 0;
	}
	
	public void SetState( HackerStateEnum _stateEnum )
	{
		// The caller's copy changes at once, before the next line runs. Sending only to Others
		// means each peer applies the change just once.
		RPCSetState( (int) _stateEnum );
		// The enum goes over as an int, because networkView RPC arguments are limited to a few
		// types such as int.
		networkView.RPC ("RPCSetState", RPCMode.Others, (int) _stateEnum);
	}
	
	public bool IsLoggedOutOrBooted() {
		return (GetState() == HackerStateEnum.LoggedOut || GetState() == HackerStateEnum.Booted);
	}
	
	[RPC]void RPCSetState( int _castedStateEnum )
	{
		// Each peer that runs this sends its own RPC to reset timerTime on all copies.
		ResetTimer();
		
		// Enum.ToObject does not check that the value is defined, so an unknown number falls
		// through to the default case.
		HackerStateEnum _stateEnum = (HackerStateEnum) System.Enum.ToObject( typeof( HackerStateEnum), _castedStateEnum );
		
		switch( _stateEnum )
		{
		// Harvesting, UnderFire, HFighting and Leveling use the narrow minimap view around the
		// node (size 50). LoggedOut and Booted use the full view from (0, 200, 0) at size 120.
		// Only the copy whose minimap is active changes its view.
		case HackerStateEnum.Harvesting:
			state = harvesting;
			if( transform.Find ("Minimap").gameObject.active ){
				transform.Find ("Minimap").gameObject.camera.rect 			= 	new Rect( 0.4f, 0, .59f, .8f );
				transform.Find ("Minimap").gameObject.camera.orthographicSize = 50;
				// Needs currentNode, so SetCurrentNode has to come before the switch to
				// Harvesting.
				transform.position = currentNode.transform.position;
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().PopulatePlayerObjects();
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( false );
			}		
			break;
			
		case HackerStateEnum.LoggedOut:
			state = loggedOut;
			if( transform.Find ("Minimap").gameObject.active ){
				transform.Find ("Minimap").gameObject.camera.rect 			= new Rect( 0, 0, .99f, .8f );
				transform.Find ("Minimap").gameObject.camera.orthographicSize = 120;
				transform.position = new Vector3( 0, 200, 0	);
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().PopulatePlayerObjects();
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( true );
			}
			break;
			
		case HackerStateEnum.UnderFire:
			state = underFire;
			if( transform.Find ("Minimap").gameObject.active ){
				transform.Find ("Minimap").gameObject.camera.rect 			= new Rect( 0.4f, 0, .59f, .8f );
				transform.Find ("Minimap").position = currentNode.transform.position;
				transform.Find ("Minimap").gameObject.camera.orthographicSize = 50;
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().PopulatePlayerObjects();
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( false );
			}						
			break;
			
		case HackerStateEnum.HFighting:
			state = hFighting;
			if( transform.Find ("Minimap").gameObject.active ){
				transform.position = currentNode.transform.position;
				transform.Find ("Minimap").gameObject.camera.rect 			= new Rect( 0.4f, 0, .59f, .8f );
				transform.Find ("Minimap").gameObject.camera.orthographicSize = 50;
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().PopulatePlayerObjects();
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( false );
			}						
			break;
			
		case HackerStateEnum.Booted:
			state = booted;
			
			// AddDeath is called only when localPlayer is set.
			if( localPlayer ){
				playerNode.AddDeath();
			}
			if( transform.Find ("Minimap").gameObject.active ){
				transform.Find ("Minimap").gameObject.camera.rect 			= new Rect( 0, 0, .99f, .8f );
				transform.Find ("Minimap").gameObject.camera.orthographicSize = 120;
				transform.position = new Vector3( 0, 200, 0	);
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().PopulatePlayerObjects();
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( true );
			}						
			break;
			
		case HackerStateEnum.Leveling:
			state = leveling;
			if( transform.Find ("Minimap").gameObject.active ){
				transform.Find ("Minimap").gameObject.camera.rect 			= new Rect( 0.4f, 0, .59f, .8f );
				transform.Find ("Minimap").gameObject.camera.orthographicSize = 50;
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().PopulatePlayerObjects();
				transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( false );
			}						
			break;
			
		default:
			print("ERROR: Invalid HackerStateEnum");
			break;
		}
	}

	
	public void TakeDamage(float _damage, NetworkPlayer damageDealer)
	{		
		// Every peer lowers its own copy of progress. Only the owning client then decides between
		// UnderFire and a boot.
		networkView.RPC ("RPCTakeDamage", RPCMode.All, _damage, damageDealer );		
	}
	
	[RPC]void RPC_OnBooted(float damage, NetworkPlayer damageDealer)
	{
		// Remote copies report the death here with the dealer's node, so every peer records who
		// scored the boot.
		NetworkPlayerNode source = gameSetupScript.GetNetworkPlayerNode( damageDealer );
		print("puzzle player booted");
		this.OnDeath(new DamageReceiverComponent.DamageInfo(damage, source));			
	}
	
	[RPC]void RPCTakeDamage(float _damage, NetworkPlayer damageDealer)
	{
		// A stop-time item on this copy blocks all damage.
		if( timeStopped ) 
			return;
		
		currentProgress -= _damage;
		
		if( currentProgress < 0 )
			currentProgress = 0;
		
		if( hackerGui != null ){
			hackerGui.OnBeingShot();
			hackerGui.UpdateProgressBar( currentProgress, maxProgress, progressBarUpdateSpeed );
		}
		
		// If progress goes to 0. Send RPC to the damage dealer saying they notched the points. 
		// At the same time, destroy yourself locally and to others
		if( localPlayer && !IsLoggedOutOrBooted() ){			
			if( GetProgress() <= 0 ){

				NetworkPlayerNode source = gameSetupScript.GetNetworkPlayerNode( damageDealer );
				OnDeath(new DamageReceiverComponent.DamageInfo(_damage, source));			
                // Call all other players
                networkView.RPC ("RPC_OnBooted", RPCMode.Others, _damage, damageDealer );
				
				// ResetLockoutCounter is sent before Logout because RPCResetLockoutCounter reads
				// currentNode and RPCLogout clears it. ResetProgress halves the maxProgress of the
				// current level, before the level drops.
				WipeBejeweled();
				ResetProgress();
				ResetLockoutCounter( LockoutLength );
				SetState( HackerStateEnum.Booted );
				Logout();
				
				// With the default drop of 1, level 4 goes to 3, and level 1 stays at 1.
				if( level <= BootedLevelDrop ){
					SetLevel(1);
				}else{
					SetLevel( level - BootedLevelDrop );
				}
			}
			
		
			else 
				SetState( HackerStateEnum.UnderFire );
		}
	}
	
	public void SubmitHFightScore(int count)
	{	
		// The node's bonus for this team is added before the broadcast, so a count of 3 and a
		// bonus of 2 sends 5.
		int scoreToSubmit = count + currentNode.GetComponent<NetworkHackerNodeScript>().GetHackerFightBonus( GetTeam() );
		networkView.RPC ("RPCSubmitHFightScore", RPCMode.All, scoreToSubmit);				
	}
	
	[RPC]void RPCSubmitHFightScore(int _score)
	{
		currentNodeScript.UpdateHackerFightScore( _score, GetTeam() );		
	}
	
	public void Login()
	{	
		// RPCLoginToCurrentNode reads currentNode on each peer, so SetCurrentNode has to reach
		// every peer before this call.
		networkView.RPC ("RPCLoginToCurrentNode", RPCMode.All);
		transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().StopCheckingPlayerObjects();
		
		// play audio only for local player
		if( isLocalPlayer ) {
			AudioSource.PlayClipAtPoint( loginSound, transform.position );
		}
	} 
	
	[RPC]void RPCLoginToCurrentNode()
	{
		if( currentNode == null )
			Debug.LogError("trying to log into current node but it is null!");
		
		// Set coordinate to origin of Login
		transform.position = currentNode.transform.position;
		currentNode.GetComponent<NetworkHackerNodeScript>().OnReceivedLogin(this);
	}
	
	public void Logout()
	{	
		// Every peer tells the node about the logout and then clears the node references, so calls
		// that need a current node fail after this until SetCurrentNode runs again.
		networkView.RPC ("RPCLogout", RPCMode.All);
		
		// play audio only for local player
		if( isLocalPlayer ) {
			AudioSource.PlayClipAtPoint( logoutSound, transform.position );
		}
	} 
	
	[RPC]void RPCLogout()
	{
		// The node is told before the references are cleared, because currentNodeScript is what
		// carries the call.
		currentNodeScript.OnReceivedLogout(this);
		
		currentNode = null;
		currentNodeScript = null;
		transform.position = new Vector3( 0, 200, 0 );
	}
	
	public void LockCurrentNode()
	{
		networkView.RPC ("RPCLockCurrentNode", RPCMode.All);
	} 
	
	[RPC]void RPCLockCurrentNode()
	{
		currentNodeScript.isLocked = true;
	}
	
	public void SetLevel(int _level)
	{
		networkView.RPC ("RPCSetLevel", RPCMode.All, _level );
	}
	
	/// <summary>
	/// Sends the change along with the new level: going from 4 to 2 calls TrackLevel(2, -2).
	/// maxProgress stays the same until ResetMaxProgress runs.
	/// </summary>
	[RPC]void RPCSetLevel(int _level)
	{
		int oldLevel = level;
		level = _level;
		if(playerNode != null) playerNode.TrackLevel(_level, _level - oldLevel);
		if( currentNodeScript != null ){
			currentNodeScript.OnLoggedInHackerLevelChanged();
		}
	}

	public void SetCurrentNode( GameObject _hackerNode )
	{	
		NetworkHackerNodeScript _hackerNodeScript = _hackerNode.GetComponent <NetworkHackerNodeScript>();
		Team reservedTeam = _hackerNodeScript.GetReservedTeam();
		// The node is taken only if it has no reserved team or is reserved for this player's team.
		// Otherwise the call does nothing.
		if( reservedTeam == Team.None || reservedTeam == GetTeam() ){
			int _nodeId = _hackerNodeScript.NodeId;
			networkView.RPC ("RPCSetCurrentNodeWithId", RPCMode.All, _nodeId);
			return;
		}
	}

	//Find current node by using its ID	
	[RPC]void RPCSetCurrentNodeWithId( int _nodeId )
	{
		// The node list is rebuilt first, so the id can be resolved on peers whose list was filled
		// before the nodes existed.
		PopulateHackerNodes();
		foreach( GameObject hackerNode in hackerNodes )
		{
			if( hackerNode.GetComponent<NetworkHackerNodeScript>().NodeId == _nodeId ){
				currentNode 					= 	hackerNode;
				currentNodeScript 				= 	hackerNode.GetComponent<NetworkHackerNodeScript>();
			}
		}
		
		// Any earlier node stays set when no id matches, so the message prints only when no node
		// had been set.
		if(currentNode == null) print("ERROR: RPC cannot sync hacker's current node");
	}

	public int GetLevel()
	{
		return level;
	}
	
	public void ResetProgress()
	{
		networkView.RPC("RPCResetProgress", RPCMode.All);
	}
	
	[RPC]void RPCResetProgress()
	{
		// With maxProgress 180, progress becomes 90.
		currentProgress = maxProgress / 2;
		if( hackerGui != null ){
		    hackerGui.UpdateProgressBar(currentProgress, maxProgress, progressBarUpdateSpeed);
		}
	}
	
	public void ResetHackerFightScore()
	{	
		networkView.RPC ("RPCResetHackerFightScore", RPCMode.All);
	}
	
	[RPC]void RPCResetHackerFightScore()
	{
		hackerFightScore = 0;
	}

	public void AddHackerFightScore(int _amount)
	{	
		networkView.RPC ("RPCAddHackerFightScore", RPCMode.All, _amount);
	}
	
	[RPC]void RPCAddHackerFightScore(int _amount)
	{
		hackerFightScore += _amount;	
	}
	
	public float GetProgress()
	{
		return currentProgress;
	}
	
	public float GetMaxProgress()
	{
		return maxProgress;
	}
	
	public int GetHackerFightScore()
	{
		return hackerFightScore;
	}
	
	public bool GetIsAtBase()
	{
		return (currentNodeScript.GetBaseTeam() == GetTeam());
	}
	
	public bool GetIsAtEnemyBase()
	{
		// A Red player's enemy base belongs to Blue. Any other team, None included, counts a Red
		// base as the enemy base.
		return GetTeam () == Team.Red ? (currentNodeScript.GetBaseTeam() == Team.Blue) : (currentNodeScript.GetBaseTeam() == Team.Red);
	}
	
	public bool GetIsAtUnlockable()
	{
		return currentNodeScript.IsUnlockable;
	}
	
	public double GetTimerTime()
	{
		return timerTime;
	}
	
	public GameObject GetCurrentNode()
	{
		return currentNode;
	}
	
	public NetworkHackerNodeScript GetCurrentNodeScript()
	{
		return currentNodeScript;
	}
	
	public void SetIsFromHackerFight( bool fromHackerFight )
	{	
		networkView.RPC ("RPCSetIsFromHackerFight", RPCMode.All, fromHackerFight);
	}
	
	[RPC]void RPCSetIsFromHackerFight( bool fromHackerFight )
	{
		isFromHackerFight = fromHackerFight;
	}
	
	public bool GetIsFromHackerFight()
	{
		return isFromHackerFight;
	}
	
	public void SetBejeweledEnable()
	{
		// Only the local flag changes; peers are not told.
		isBejeweledEnabled = true;
	}
	
	public void SetBejeweledDisable()
	{
		isBejeweledEnabled = false;
	}
	
	public bool GetBejeweledEnabled()
	{
		return isBejeweledEnabled;
	}
	
	public void RestartBejeweled()
	{	
		networkView.RPC ("RPCRestartBejeweled", RPCMode.All);
	}
	
	[RPC]void RPCRestartBejeweled()
	{
		// Only the owner holds a board, so of all the copies this RPC reaches, only the owner's
		// board restarts.
		if( bejeweled != null ){
			StartCoroutine(bejeweled.OnStart(this));
		}
	}
	
	public void LeaveBejeweled()
	{	
		networkView.RPC ("RPCLeaveBejeweled", RPCMode.All);
	}
	
			[RPC]void RPCLeaveBejeweled()
	{
		if( bejeweled != null ){
			StartCoroutine(bejeweled.OnLeave());
		}
	}
	
	public void WipeBejeweled()
	{	
		networkView.RPC ("RPCWipeBejeweled", RPCMode.All);
	}
	
	[RPC]void RPCWipeBejeweled()
	{
		if( bejeweled != null ){
			StartCoroutine(bejeweled.OnKicked());	   
		}
	}	
	
    // Just toggle the minimap for now. 
	public void SetMinimapExpand( bool toExpand )		
	{
		// RPCSetState also calls MinimapGui.SetState but leaves this flag unchanged.
		if(toExpand)
        {
			transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( true );
            isMinimapExpanded = true;
        }
		else
        {
			transform.Find ("Minimap").gameObject.GetComponent<MinimapGui>().SetState( false );
            isMinimapExpanded = false;
        }
	}
	
	public bool GetIsMinimapExpanded()
    {
        return isMinimapExpanded;
    }
	
	public void ApplyLevelUpItem( int numExtraLevels)
	{
		// With a cap of 10, level 8 plus 3 extra becomes 10, and the method returns before the
		// leveling state. Level 5 plus 2 becomes 7 and goes on.
		if( level + numExtraLevels >= LevelCap ){
			SetLevel( LevelCap );
			return;
		}else{
			SetLevel( level + numExtraLevels );
		}
		// A logged-out or booted hacker gets the levels but no stop-time period and no Leveling
		// state.
		if( IsLoggedOutOrBooted() ) return;
		// Stops progress loss for LevelingLength seconds (15 by default) and shields the current
		// node meanwhile.
		ApplyStopTimeItem( (float)LevelingLength );
		ResetTimer();
		
		SetState( HackerStateEnum.Leveling );
	}
	
	public void ApplyTurretItem( float healthMultiplier, float damageMultiplier )
	{
		if ( currentNodeScript != null ){
			// Unlocks the next turret if there is one. If none can be unlocked, all turrets are
			// upgraded instead.
			if( !currentNodeScript.UnlockAndActivateNextTurret() )
				currentNodeScript.UpgradeAllTurrets( healthMultiplier, damageMultiplier );
		}
	}
	
	IEnumerator RestartTimeHelper( float duration, NetworkHackerNodeScript shieldedNodeScript )
	{
		// Ends the shield on the node it was raised on, even after the player has left it.
		yield return new WaitForSeconds( duration );
		timeStopped = false;
		// The node keeps a shield count so items that overlap can share one shield. With two items
		// running, the first to end takes the count to 1 and the shield stays up; the second takes
		// it to 0 and turns the shield off. timeStopped is cleared as soon as either one ends.
		shieldedNodeScript.DecreaseShieldCount();
		
		if( shieldedNodeScript.GetShieldCount() == 0 )
			shieldedNodeScript.DeactivateShield();
	}
	
	public void ApplyStopTimeItem( float duration )
	{
		timeStopped = true;
		// Needs a current node. The node script is passed to the coroutine so the shield still
		// ends there after a logout.
		currentNodeScript.ActivateShield();
		currentNodeScript.IncreaseShieldCount();
		
		StartCoroutine( RestartTimeHelper( duration, currentNodeScript ) );
	}
	
	public override string GetPlayerNamePlateData()
	{
		// The name plate shows the hacker's level.
		return level.ToString();
	}

	public override void OnKilledObject(KillableObjectType type)
	{
		// Any enemy type counts as a kill; friendly types and other values change nothing.
		switch( type )
		{
			case KillableObjectType.EnemyFPS:
				playerNode.AddKill();
				break;
			case KillableObjectType.EnemyRacer:
				playerNode.AddKill();
				break;
			case KillableObjectType.EnemyPuzzle:
				playerNode.AddKill();
				break;
		}			
	}
	
	public override string GetKilledMessage()
	{
		// Used as the word for how this player type dies.
		return "booted";
	}
}
