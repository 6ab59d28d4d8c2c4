using System.Linq;
using UnityEngine;
using Xunit;

public class SessionTests
{
	static string Names(Play play, string peer)
	{
		return string.Join(",", play.Find<NetworkPlayerConnectionInfo>(peer).playerList.Select(n => n.playerName));
	}

	[Fact]
	public void J1_PeersShareOnePlayerListAndALateJoinerIsTurnedAway()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		foreach (string peer in new[] { "Alice", "Bob", "Carol" })
		{
			Assert.Equal(1, play[peer].LoadedLevel);
			Assert.Equal("Alice,Bob,Carol", Names(play, peer));
			Assert.NotNull(play.Draw(peer, "redTeamIconNotSelected"));
		}
		play.Click("Alice", "redTeamIconNotSelected");
		play.Click("Bob", "blueTeamIconNotSelected");
		play.Click("Carol", "redTeamIconNotSelected");
		play.Click("Alice", "allTeamsReadyButton");
		play.Host.Add("Dave");
		play.Wait(1);
		Assert.NotEqual(1, play["Dave"].LoadedLevel);
		Assert.False(play["Dave"].Run(() => Network.isClient));
		foreach (string peer in new[] { "Alice", "Bob", "Carol" })
		{
			Assert.Equal("Alice,Bob,Carol", Names(play, peer));
		}
	}
}
