using UnityEngine;

/// <summary>
/// One player of the session as every peer knows it. The team and mode live in
/// playerDecisionInfo, which the lobby's RPCs overwrite; the stats are kept only on the peer that
/// tracks them.
/// </summary>
public class NetworkPlayerNode
{
	public string playerName;
	public NetworkPlayer networkPlayer;
	public NetworkPlayerScript playerScript;
	public bool isPlayerGameLoaded = false;
	public GUIGameModeSelect.PlayerDecisionInfo playerDecisionInfo;

	private NetworkStatTracker statTracker = new NetworkStatTracker();

	public NetworkPlayerNode(NetworkPlayer networkPlayer, string playerName)
	{
		this.networkPlayer = networkPlayer;
		this.playerName = playerName;
		this.playerDecisionInfo = new GUIGameModeSelect.PlayerDecisionInfo(networkPlayer);
	}

	public Team GetTeam()
	{
		return playerDecisionInfo.currentSelectedTeam;
	}

	public GameMode GetGameMode()
	{
		return playerDecisionInfo.currentSelectedMode;
	}

	/// <summary>
	/// level is the level reached and change how far it moved; a drop counts as levels lost.
	/// </summary>
	public void TrackLevel(int level, int change)
	{
		statTracker.TrackStat("HighestLevel", level, NetworkStatTracker.OverwriteCondition.OverwriteIfHigher);

		if(change > 0)
		{
			statTracker.TrackStat("LevelsGained", change, NetworkStatTracker.OverwriteCondition.AddToExisting);
		}
		else if(change < 0)
		{
			statTracker.TrackStat("LevelsLost", -change, NetworkStatTracker.OverwriteCondition.AddToExisting);
		}
	}

	public void AddKill()
	{
		statTracker.TrackStat("Kills", 1, NetworkStatTracker.OverwriteCondition.AddToExisting);
	}

	public void AddDeath()
	{
		statTracker.TrackStat("Deaths", 1, NetworkStatTracker.OverwriteCondition.AddToExisting);
	}

	public void AddItemCollected()
	{
		statTracker.TrackStat("ItemsCollected", 1, NetworkStatTracker.OverwriteCondition.AddToExisting);
	}

	public void TrackPoints(int points)
	{
		statTracker.TrackStat("Points", points, NetworkStatTracker.OverwriteCondition.AddToExisting);
	}

	public void ClearStats()
	{
		statTracker.ClearStats();
	}

	public string DEBUG_GetStats()
	{
		return statTracker.DEBUG_GetStats();
	}
}
