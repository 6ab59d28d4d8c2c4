/*
 * Checks per-player stat tracking on a player node and the overwrite rules of the underlying stat
 * tracker, reading both through their semicolon-joined DEBUG_GetStats text. No match is started;
 * the objects are built directly.
 */
using UnityEngine;
using Xunit;

public class StatsTests
{
	[Fact]
	public void J7_PlayerStatsCountKillsDeathsLevelsPointsAndItems()
	{
		NetworkPlayerNode node = new NetworkPlayerNode(new NetworkPlayer(), "Alice");
		node.AddKill();
		node.AddKill();
		node.AddDeath();
		// Levels 3 then 2 give highest 3, a gain of 2 and a loss of 1; points 40 and -15 add up to
		// 25.
		node.TrackLevel(3, 2);
		node.TrackLevel(2, -1);
		node.TrackPoints(40);
		node.TrackPoints(-15);
		node.AddItemCollected();
		string stats = node.DEBUG_GetStats();
		Assert.Contains("Kills:2;", stats);
		Assert.Contains("Deaths:1;", stats);
		Assert.Contains("HighestLevel:3;", stats);
		Assert.Contains("LevelsGained:2;", stats);
		Assert.Contains("LevelsLost:1;", stats);
		Assert.Contains("Points:25;", stats);
		Assert.Contains("ItemsCollected:1;", stats);
		// Cleared stats leave an empty string, not zero entries.
		node.ClearStats();
		Assert.Equal("", node.DEBUG_GetStats());
	}

	[Fact]
	public void StatTrackerOverwriteRules()
	{
		NetworkStatTracker tracker = new NetworkStatTracker();
		tracker.TrackStat("add", 2, NetworkStatTracker.OverwriteCondition.AddToExisting);
		tracker.TrackStat("add", 3, NetworkStatTracker.OverwriteCondition.AddToExisting);
		tracker.TrackStat("high", 5, NetworkStatTracker.OverwriteCondition.OverwriteIfHigher);
		tracker.TrackStat("high", 4, NetworkStatTracker.OverwriteCondition.OverwriteIfHigher);
		// A new key starts from 0, so OverwriteIfLower with 5 leaves 0, while low2 set to 5 and
		// then 3 becomes 3; entries print in the order first tracked.
		tracker.TrackStat("low", 5, NetworkStatTracker.OverwriteCondition.OverwriteIfLower);
		tracker.TrackStat("low2", 5, NetworkStatTracker.OverwriteCondition.AlwaysOverwrite);
		tracker.TrackStat("low2", 3, NetworkStatTracker.OverwriteCondition.OverwriteIfLower);
		tracker.TrackStat("always", 9, NetworkStatTracker.OverwriteCondition.AlwaysOverwrite);
		tracker.TrackStat("always", 1, NetworkStatTracker.OverwriteCondition.AlwaysOverwrite);
		Assert.Equal("add:5;high:5;low:0;low2:3;always:1;", tracker.DEBUG_GetStats());
	}
}
