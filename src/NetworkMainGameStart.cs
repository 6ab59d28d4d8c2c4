using UnityEngine;
using System.Collections.Generic;

public class NetworkMainGameStart : MonoBehaviour
{		
	public Transform soldier;
	public Transform racer;
	public Transform puzzle;
	
	private NetworkPlayerConnectionInfo gameSetupScript;
	/// <summary>
	/// Static, so it survives scene loads; RPC_RevertToLobby clears it so the next match starts on
	/// the loading screen again.
	/// </summary>
	public static bool isAllPlayersReady = false;
	
	public GUISkin loadingGUISkin;
	
	private List<string> racerPlayersRedList = new List<string>();
	private List<string> racerPlayersBlueList = new List<string>();
	
	private NetworkScoreBoard scoreBoard;
	private bool wasGameOver = false;
	
	[RPC]
	private void RPC_SetAllPlayersReady()
	{
		isAllPlayersReady = true;
		gameSetupScript.MainGameLoaded();
		gameSetupScript.SetAsOneTrueGod();
	}

	[RPC] // tell the server that this local player is fully loaded
	private void RPC_TellServerLocalPlayersReady(NetworkPlayer player)
	{
		gameSetupScript.GetNetworkPlayerNode(player).isPlayerGameLoaded = true;
	}
	
	void OnGUI()
	{
		if (!isAllPlayersReady && !wasGameOver) // draw the ready up screen if not all worlds are ready
		{
			// set the gui systems coordinate frame to match the native coordinates of the orthographic camera
			GUI.depth = 0;
			GUI.skin = loadingGUISkin;
	         
			// Setup screen -> normalized screen coordinates 
			Vector3 translation = new Vector3( 0.0F, 0.0F, 0.0F );
			        
			// No rotation
			Quaternion rotation = Quaternion.identity;

			// Scale
			Vector3 scale = new Vector3( Screen.width / GUIGlobals.nativeHorizontalResolution, Screen.height / GUIGlobals.nativeVerticalResolution, 1 );
			        
			// Set a matrix for following IMGUI code
			GUI.matrix = Matrix4x4.TRS( translation, rotation, scale );
		
			// Rects are in native-resolution units, and the matrix above stretches them to the
			// real screen.
			Rect backgroundRect = new Rect(0, 0, GUIGlobals.nativeHorizontalResolution, GUIGlobals.nativeVerticalResolution);
			GUI.Label(backgroundRect, "", "backgroundStyle");
			
			if(gameSetupScript != null && Network.isServer) // i'm the server, need wait until all clients are loaded
			{
				int numberOfLoadedPlayers = 0;
				bool isAllPlayersLoaded = true;
				foreach(NetworkPlayerNode item in gameSetupScript.playerList)
				{
					if(item.isPlayerGameLoaded)
					{
						// Each player takes a 25-unit row, so the third player's label sits at
						// y=300.
						Rect labelRect = new Rect(250, 250 + numberOfLoadedPlayers*25, 800, 50);
						GUI.Label(labelRect, item.playerName + " loaded");
					}
					else
					{
						isAllPlayersLoaded = false;
						
						Rect labelRect = new Rect(250, 250 + numberOfLoadedPlayers*25, 800, 50);
						GUI.Label(labelRect, "waiting for  " + item.playerName);
					}
					
					numberOfLoadedPlayers++;
				}
				
				// The RPC sets isAllPlayersReady on every peer, which ends this branch. Until then
				// it is sent on each OnGUI pass once all are loaded.
				if(isAllPlayersLoaded == true && Network.isServer)
				{
					networkView.RPC("RPC_SetAllPlayersReady", RPCMode.All);
				}
			}
			else
			{
				Rect serverLabelRect = new Rect(200, 500, 800, 50);
				GUI.Label(serverLabelRect, "waiting for other players ...");
			}
		}
		else if(scoreBoard != null && scoreBoard.IsGameOver())
		{
			LockCursorScript[] lockCursorsInHierarchy = HelperFunctions.FindObjectsOfType<LockCursorScript>();
			foreach(LockCursorScript item in lockCursorsInHierarchy)
			{
				// Releases the cursor so players can use the mouse once the match ends.
				item.unlockCursorForDebugging = true;
			}
			
			GUI.depth = 0;
			GUI.skin = loadingGUISkin;
	         
			// Setup screen -> normalized screen coordinates 
			Vector3 translation = new Vector3( 0.0F, 0.0F, 0.0F );
			        
			// No rotation
			Quaternion rotation = Quaternion.identity;

			// Scale
			Vector3 scale = new Vector3( Screen.width / GUIGlobals.nativeHorizontalResolution, Screen.height / GUIGlobals.nativeVerticalResolution, 1 );
			        
			// Set a matrix for following IMGUI code
			GUI.matrix = Matrix4x4.TRS( translation, rotation, scale );
			
			// OnGUI runs several times per frame, so this flag makes sure the server schedules the
			// lobby return only once; its RPC takes every peer back.
			if(!wasGameOver && Network.isServer)
			{
				Invoke("RevertToLobby", 1.0f);
			}
			
			wasGameOver = true;
		}
	}
	
	void RevertToLobby()
	{
		networkView.RPC("RPC_RevertToLobby", RPCMode.All);
	}
	
	[RPC]
	void RPC_RevertToLobby()
	{
		if(gameSetupScript != null)
		{
			gameSetupScript.OnGameRematched();
		}
		
		isAllPlayersReady = false;
		// The lobby is the scene one index below this one. The main menu is two below.
		Application.LoadLevel(Application.loadedLevel - 1);
	}
	
	void Awake()
	{
		// Without connection info there is nothing to spawn from, so it returns to the main menu.
		if(!HelperFunctions.HasObjectOfType<NetworkPlayerConnectionInfo>()) // no spawning information, straight back to main menu
		{
			Screen.lockCursor = false;
			Application.LoadLevel(Application.loadedLevel - 2);
			return;
		}
		else  // need to grab the object here because Awake guaranteed to run before Start
		{
			gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
			CreateSortedRacerList();	
			scoreBoard = GetComponent<NetworkScoreBoard>();
		}
		
		if(Network.isServer)
		{
			// The server never sends RPC_TellServerLocalPlayersReady, so it marks itself loaded
			// here, or the wait loop would never finish.
			gameSetupScript.GetNetworkPlayerNode(Network.player).isPlayerGameLoaded = true; // server always declare itself valid game client to load
			GameObject[] systemsArray = HelperFunctions.FindObjectsOfType<GameObject>();
			foreach(GameObject item in systemsArray)
			{
				// This includes this object, so OnNetworkLoadedLevel below spawns the local
				// player.
				item.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
			}
			
		} else if(Network.isClient) {
			networkView.RPC("RPC_TellServerLocalPlayersReady", RPCMode.Server, Network.player);
			GameObject[] systemsArray = HelperFunctions.FindObjectsOfType<GameObject>();
			foreach(GameObject item in systemsArray)
			{
				item.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
			}
		}
		else // back to main menu
		{
			Screen.lockCursor = false;
			Application.LoadLevel(Application.loadedLevel - 2);
		}
	}
	
	public void CreateSortedRacerList()
	{
		foreach(NetworkPlayerNode item in gameSetupScript.playerList)
		{
			if(item.GetGameMode() == GameMode.Racer)
			{
				if(item.GetTeam() == Team.Red)
				{
					racerPlayersRedList.Add(item.networkPlayer.ToString());
				}
				else
				{
					racerPlayersBlueList.Add(item.networkPlayer.ToString());
				}
			}
		}
		
		// Every peer builds these lists from the same player list, so sorting gives each racer the
		// same index everywhere and a distinct spawnpoint. Example: red racers "3" and "1" sort to
		// "1","3", so player "3" uses Red_spawnpoint2.
		racerPlayersRedList.Sort();
		racerPlayersBlueList.Sort();
	}
	
	void OnNetworkLoadedLevel()
	{
		GameObject[] soldierspawnRed = GameObject.FindGameObjectsWithTag("FPSSpawnpoint_Red");
		GameObject[] soldierSpawnBlue = GameObject.FindGameObjectsWithTag("FPSSpawnpoint_Blue");
		GameObject[] puzzlespawnlist = GameObject.FindGameObjectsWithTag("Hidden_Racer_Charges");
		
		if(gameSetupScript != null) // this is forced by handler above
		{
			NetworkPlayerNode playerNode = gameSetupScript.GetNetworkPlayerNode(Network.player);
			if(playerNode != null) // sanity check
			{
				GameMode gameMode = playerNode.GetGameMode();
				if(gameMode == GameMode.FPS)
				{
					Transform spawnpoint;
					if(playerNode.GetTeam() == Team.Red)
					{
						// Random.Range with ints excludes the max, so any tagged spawnpoint can be
						// picked. At least one must exist.
						spawnpoint = soldierspawnRed[UnityEngine.Random.Range(0, soldierspawnRed.Length)].transform;
					} else { // blue
						spawnpoint = soldierSpawnBlue[UnityEngine.Random.Range(0, soldierSpawnBlue.Length)].transform;
						print(spawnpoint.name);
					}
					
					// spawn player fps model
					Network.Instantiate(soldier, 
						spawnpoint.position,
						spawnpoint.rotation, 0);
				}
				else if(gameMode == GameMode.Racer)
				{
					Transform spawnpoint = null;
					if(playerNode.GetTeam() == Team.Red)
					{
						// The scene needs Red_spawnpoint1 through RedN for N red racers, and
						// likewise for blue.
						for(int i = 0; i < racerPlayersRedList.Count; i++)
						{
							if(racerPlayersRedList[i] == playerNode.networkPlayer.ToString())
							{
								int number = i+1;
								string spawnPointName = "Red_spawnpoint" + number;
								spawnpoint = GameObject.Find(spawnPointName).transform;
								break;
							}
						}
					}
					else
					{
						for(int i = 0; i < racerPlayersBlueList.Count; i++)
						{
							if(racerPlayersBlueList[i] == playerNode.networkPlayer.ToString())
							{
								int number = i+1;
								string spawnPointName = "Blue_spawnpoint" + number;
								spawnpoint = GameObject.Find(spawnPointName).transform;
								break;
							}
						}
					}
					
					Network.Instantiate(racer, 
						spawnpoint.position,
						spawnpoint.rotation, 0);
				}
				else // puzzle
				{
					// All puzzle solvers start at the first object with this tag.
					Transform initialposition = puzzlespawnlist[0].transform;
					Network.Instantiate(puzzle, 
						initialposition.position,
						initialposition.rotation, 0);
				}
			}
		}
	}
}
