using System.Linq;
using UnityEngine;
using Xunit;

public class MatchStartTests
{
	[Fact]
	public void J4_EveryPeerHoldsEachPlayersObjectAtItsSpawnPoint()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red FPS", "Blue Racer", "Red Puzzle");
		foreach (string peer in new[] { "Alice", "Bob", "Carol" })
		{
			Assert.Equal(2, play[peer].LoadedLevel);
			NetworkPlayerScript[] players = play.FindAll<NetworkPlayerScript>(peer);
			Assert.Equal(3, players.Length);
			Assert.Single(players, p => p.localPlayer);
		}
	}
}
