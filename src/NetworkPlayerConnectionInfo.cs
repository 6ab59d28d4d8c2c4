using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the session: every player's node, in the same order on every peer. It sits on the main
/// menu's object and lives through every level load. The server builds the list and shares each
/// change with buffered RPCs, so a peer that joins later replays the list in order.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class NetworkPlayerConnectionInfo : MonoBehaviour
{
	// Set before the server starts or the client connects.
	public string localPlayerName = "Player";

	public List<NetworkPlayerNode> playerList = new List<NetworkPlayerNode>();

	private bool isOneTrueGod = false;
	private bool isGameStarted = false;
	private bool isGameFinished = false;
	private Team winningTeam = Team.None;

	// Players turned away on connecting; a name they sent anyway is ignored.
	private List<NetworkPlayer> refusedPlayers = new List<NetworkPlayer>();

	void Awake()
	{
		// Loading the main menu again makes a second copy. The new copy replaces the old one,
		// unless the old one was made the one true god. The loser goes at once, so only one
		// session object (and network view) is ever in the scene.
		foreach(NetworkPlayerConnectionInfo other in HelperFunctions.FindObjectsOfType<NetworkPlayerConnectionInfo>())
		{
			if(other != this)
			{
				if(other.isOneTrueGod)
				{
					DestroyImmediate(gameObject);
					return;
				}

				DestroyImmediate(other.gameObject);
			}
		}

		DontDestroyOnLoad(gameObject);
	}

	void OnServerInitialized()
	{
		playerList.Clear();
		refusedPlayers.Clear();
		isGameStarted = false;
		isGameFinished = false;

		AddPlayerNode(Network.player, localPlayerName);
		networkView.RPC("RPC_AddPlayerNode", RPCMode.OthersBuffered, Network.player, localPlayerName);

		Application.LoadLevel(1);
	}

	void OnPlayerConnected(NetworkPlayer player)
	{
		if(!CanNewPlayerJoin())
		{
			print("Player " + player + " turned away: the game has already started");
			refusedPlayers.Add(player);
			Network.CloseConnection(player, true);
		}
	}

	void OnConnectedToServer()
	{
		networkView.RPC("RPC_RegisterPlayer", RPCMode.Server, Network.player, localPlayerName);

		Application.LoadLevel(1);
	}

	void OnPlayerDisconnected(NetworkPlayer player)
	{
		if(GetNetworkPlayerNode(player) != null)
		{
			RemovePlayerNode(player);
			networkView.RPC("RPC_RemovePlayerNode", RPCMode.OthersBuffered, player);
		}
	}

	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		print("Disconnected from the server");
		playerList.Clear();

		Application.LoadLevel(0);
	}

	/// <summary>
	/// A player may join until the lobby leaves team selection; a server already in the match
	/// turns everyone away.
	/// </summary>
	private bool CanNewPlayerJoin()
	{
		if(isGameStarted)
		{
			return false;
		}

		GUIGameModeSelect lobby = HelperFunctions.FindObjectOfType<GUIGameModeSelect>();
		if(lobby != null)
		{
			return lobby.CanPlayerJoinGame();
		}

		return !HelperFunctions.HasObjectOfType<NetworkMainGameStart>();
	}

	[RPC]
	void RPC_RegisterPlayer(NetworkPlayer player, string playerName)
	{
		if(!Network.isServer || refusedPlayers.Contains(player) || GetNetworkPlayerNode(player) != null)
		{
			return;
		}

		AddPlayerNode(player, playerName);
		networkView.RPC("RPC_AddPlayerNode", RPCMode.OthersBuffered, player, playerName);
	}

	[RPC]
	void RPC_AddPlayerNode(NetworkPlayer player, string playerName)
	{
		if(GetNetworkPlayerNode(player) == null)
		{
			AddPlayerNode(player, playerName);
		}
	}

	[RPC]
	void RPC_RemovePlayerNode(NetworkPlayer player)
	{
		RemovePlayerNode(player);
	}

	private void AddPlayerNode(NetworkPlayer player, string playerName)
	{
		playerList.Add(new NetworkPlayerNode(player, playerName));
		print("Player joined: " + NetworkPlayerInfo(player));
	}

	private void RemovePlayerNode(NetworkPlayer player)
	{
		NetworkPlayerNode node = GetNetworkPlayerNode(player);
		if(node != null)
		{
			print("Player left: " + NetworkPlayerInfo(player));
			playerList.Remove(node);
		}
	}

	public NetworkPlayerNode GetNetworkPlayerNode(NetworkPlayer player)
	{
		foreach(NetworkPlayerNode node in playerList)
		{
			if(node.networkPlayer == player)
			{
				return node;
			}
		}

		return null;
	}

	public bool ContainsNetworkPlayer(Team team, GameMode mode)
	{
		foreach(NetworkPlayerNode node in playerList)
		{
			if(node.GetTeam() == team && node.GetGameMode() == mode)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Example: "player 1 (Bob, Red Racer)", or "player 3 (unknown)" when this peer has no node for
	/// it.
	/// </summary>
	public static string NetworkPlayerInfo(NetworkPlayer player)
	{
		NetworkPlayerConnectionInfo connectionInfo = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
		NetworkPlayerNode node = null;

		if(connectionInfo != null)
		{
			node = connectionInfo.GetNetworkPlayerNode(player);
		}

		if(node == null)
		{
			return "player " + player.ToString() + " (unknown)";
		}

		return "player " + player.ToString() + " (" + node.playerName + ", " + node.GetTeam() + " " + node.GetGameMode() + ")";
	}

	public void PrintPlayerList(NetworkPlayer player)
	{
		print("Player list of " + playerList.Count + " while looking for player " + player.ToString() + ":");

		foreach(NetworkPlayerNode node in playerList)
		{
			print("  player " + node.networkPlayer.ToString() + " " + node.playerName + " " + node.GetTeam() + " " + node.GetGameMode());
		}
	}

	public void GameStarted()
	{
		isGameStarted = true;
	}

	public void MainGameLoaded()
	{
		isGameFinished = false;

		foreach(NetworkPlayerNode node in playerList)
		{
			node.ClearStats();
		}
	}

	public void SetAsOneTrueGod()
	{
		isOneTrueGod = true;
	}

	/// <summary>
	/// The score board reports the end on every update after it, so only the first call counts.
	/// </summary>
	public void OnGameFinished(Team winner)
	{
		if(isGameFinished)
		{
			return;
		}

		isGameFinished = true;
		winningTeam = winner;

		print("Game over, " + winningTeam + " team wins");

		foreach(NetworkPlayerNode node in playerList)
		{
			print(node.playerName + " (" + node.GetTeam() + " " + node.GetGameMode() + ") stats: " + node.DEBUG_GetStats());
		}
	}

	public void OnGameRematched()
	{
		isGameStarted = false;
		isGameFinished = false;

		foreach(NetworkPlayerNode node in playerList)
		{
			node.isPlayerGameLoaded = false;
		}
	}
}
