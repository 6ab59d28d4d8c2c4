/*
 * Drives the lobby across three peers. It covers the shared player list, team choices mirrored
 * into each peer's team boxes, and the host-only ready and start buttons. It also covers mode
 * screens and instruction slides, and lobby updates naming a player who has left. Clicks go to one
 * peer and are checked on all. Helpers read a peer's player list, find which team box a name is
 * drawn in, and list a peer's drawn images in order.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SessionTests
{
	static readonly string[] Peers = { "Alice", "Bob", "Carol" };

	static string Names(Play play, string peer)
	{
		// Joins the peer's player list in list order, so equal strings mean every peer holds the
		// same order.
		return string.Join(",", play.Find<NetworkPlayerConnectionInfo>(peer).playerList.Select(n => n.playerName));
	}

	/// <summary>The style of the team box (RedTeamArea, BlueTeamArea, box for undecided) holding the name.</summary>
	static string BoxOf(Play play, string peer, string name)
	{
		Rect label = play.Text(peer, name).Rect;
		// The box whose rect holds the top-left corner of the name's label. First fails the test
		// if no box holds it.
		return play.Screen(peer).First(d => d.Kind == "Box" && d.Rect.Contains(new Vector2(label.x, label.y))).Style;
	}

	/// <summary>The lobby's own button of that style (the skin helper shows every style with a caption).</summary>
	static GuiDraw Button(Play play, string peer, string style)
	{
		return play.Screen(peer).FirstOrDefault(d => d.Kind == "Button" && d.Text == "" && d.Style == style);
	}

	static string[] Images(Play play, string peer)
	{
		// Images in draw order, so Take(3) in J3 checks the first three drawn.
		return play.Screen(peer).Select(d => d.Image).Where(i => i != null).ToArray();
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
		// A peer joining after the host pressed ready is not taken into the lobby level and is not
		// connected as a client. The three lists stay unchanged.
		Assert.NotEqual(1, play["Dave"].LoadedLevel);
		Assert.False(play["Dave"].Run(() => Network.isClient));
		foreach (string peer in new[] { "Alice", "Bob", "Carol" })
		{
			Assert.Equal("Alice,Bob,Carol", Names(play, peer));
		}
	}

	[Fact]
	public void J2_TeamClicksShowTheNameInThatTeamsBoxEverywhereAndTheHostMovesAllToModes()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Click("Alice", "redTeamIconNotSelected");
		play.Click("Bob", "redTeamIconNotSelected");
		Assert.Equal("RedTeamArea", BoxOf(play, "Carol", "Bob"));
		// A second team click replaces the first: on every peer the name moves to the blue box.
		play.Click("Bob", "blueTeamIconNotSelected");
		foreach (string peer in Peers)
		{
			Assert.Equal("RedTeamArea", BoxOf(play, peer, "Alice"));
			Assert.Equal("BlueTeamArea", BoxOf(play, peer, "Bob"));
			Assert.Equal("box", BoxOf(play, peer, "Carol"));
			Assert.Null(Button(play, peer, "allTeamsReadyButton"));
		}
		play.Click("Carol", "redTeamIconNotSelected");
		Assert.Equal("RedTeamArea", BoxOf(play, "Bob", "Carol"));
		// The ready button appears only once every player has a team, and only on the host.
		Assert.NotNull(Button(play, "Alice", "allTeamsReadyButton"));
		Assert.Null(Button(play, "Bob", "allTeamsReadyButton"));
		Assert.Null(Button(play, "Carol", "allTeamsReadyButton"));
		play.Click("Alice", "allTeamsReadyButton");
		// isGameStarted is private, so it is read through reflection on each peer.
		FieldInfo started = typeof(NetworkPlayerConnectionInfo).GetField("isGameStarted", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (string peer in Peers)
		{
			Assert.NotNull(Button(play, peer, "ModeSelectButton0"));
			Assert.Null(Button(play, peer, "redTeamIconNotSelected"));
			Assert.True((bool)started.GetValue(play.Find<NetworkPlayerConnectionInfo>(peer)));
		}
	}

	[Fact]
	public void J3_ModesShowTheirScreensSlidesAndNamesAndTheHostStartsTheMatchEverywhere()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Click("Alice", "redTeamIconNotSelected");
		play.Click("Bob", "blueTeamIconNotSelected");
		play.Click("Carol", "redTeamIconNotSelected");
		play.Click("Alice", "allTeamsReadyButton");
		play.Click("Alice", "ModeSelectButton0");
		Assert.Null(Button(play, "Alice", "ModeSelectButton0"));
		Assert.Equal(new[] { "gameActiveModeTextures0", "fpsInstructionScreens0", "fpsDisplayScreenRed" }, Images(play, "Alice").Take(3));
		Assert.Equal("fpsPlayerName", play.Text("Carol", "Alice").Style);
		Assert.Equal("otherTeamPlayerName", play.Text("Bob", "Alice").Style);
		Assert.Equal("undecidedPlayerName", play.Text("Alice", "Carol").Style);
		Assert.Null(Button(play, "Alice", "startTheGameButton"));
		play.Click("Bob", "ModeSelectButton1");
		play.Click("Carol", "ModeSelectButton2");
		Assert.Contains("racerDisplayScreenBlue", Images(play, "Bob"));
		Assert.Equal("racerPlayerName", play.Text("Bob", "Bob").Style);
		Assert.Equal("puzzlePlayerName", play.Text("Alice", "Carol").Style);
		Assert.Equal("otherTeamPlayerName", play.Text("Alice", "Bob").Style);
		Assert.NotNull(Button(play, "Alice", "startTheGameButton"));
		Assert.Null(Button(play, "Bob", "startTheGameButton"));
		// After 3 s the slides have moved on by themselves; the right arrow then goes one further.
		play.Wait(3);
		Assert.Contains("fpsInstructionScreens1", Images(play, "Alice"));
		play.Click("Alice", "rightArrowButton");
		Assert.Contains("fpsInstructionScreens2", Images(play, "Alice"));
		// Start shows the loading text on every peer, and all of them reach level 2 by 0.1 s
		// later.
		play.Click("Alice", "startTheGameButton", 0.02f);
		foreach (string peer in Peers)
		{
			Assert.NotNull(play.Text(peer, "loading ... "));
		}
		play.Wait(0.1f);
		foreach (string peer in Peers)
		{
			Assert.Equal(2, play[peer].LoadedLevel);
		}
	}

	[Fact]
	public void InstructionSlidesWrapByTimeAndByArrowsBothWays()
	{
		Play play = new Play("Alice", "Bob");
		play.Click("Alice", "redTeamIconNotSelected");
		play.Click("Bob", "blueTeamIconNotSelected");
		play.Click("Alice", "allTeamsReadyButton");
		play.Find<GUIGameModeSelect>("Alice").instructionScreenScrollSpeed = 0.5f;
		play.Click("Alice", "ModeSelectButton1", 0.02f);
		string slides = "";
		for (int i = 0; i < 3; i++)
		{
			play.Wait(0.55f);
			// The slide index is the last character of the image name. Sampled every 0.55 s at a
			// 0.5 s scroll speed, it runs 1, 2, then wraps to 0.
			slides += Images(play, "Alice").First(s => s.StartsWith("racerInstructionScreens")).Last();
		}
		Assert.Equal("120", slides);
		// The arrows wrap too: left from 0 goes to 2, and right from 2 back to 0.
		play.Click("Alice", "leftArrowButton", 0.02f);
		Assert.Contains("racerInstructionScreens2", Images(play, "Alice"));
		play.Click("Alice", "rightArrowButton", 0.02f);
		Assert.Contains("racerInstructionScreens0", Images(play, "Alice"));
	}

	[Fact]
	public void ALobbyUpdateForAPlayerNotInTheListIsLoggedWithTheListAndIgnored()
	{
		Play play = new Play("Alice", "Bob");
		play.Host.Add("Dave");
		play.Wait(0.5f);
		NetworkPlayer dave = play["Dave"].Run(() => Network.player);
		// The late joiner disconnects; its NetworkPlayer is kept to address RPCs to a player no
		// longer in the list.
		play["Dave"].Run(() => Network.Disconnect());
		play.Wait(0.2f);
		GUIGameModeSelect lobby = play.Find<GUIGameModeSelect>("Alice");
		play["Alice"].Run(() =>
		{
			lobby.networkView.RPC("RPCUpdateTeamSelection", RPCMode.All, dave, (int)Team.Red, false);
			lobby.networkView.RPC("RPCUpdateModeSelection", RPCMode.All, dave, (int)GameMode.FPS, false);
		});
		play.Wait(0.1f);
		foreach (string peer in new[] { "Alice", "Bob" })
		{
			Assert.Contains("[" + peer + "] calling RPCUpdateTeamSelection when player 2 does not exist in the playerList!", play.Log);
			Assert.Contains("[" + peer + "] calling RPCUpdateModeSelection when player 2 does not exist in the playerList!", play.Log);
			// Each of the two RPCs logs the player list once on every peer; the list is left
			// unchanged and every team stays None.
			Assert.Equal(2, play.Log.Count(l => l == "[" + peer + "] Player list of 2 while looking for player 2:"));
			Assert.Contains("[" + peer + "]   player 1 Bob None None", play.Log);
			Assert.Equal("Alice,Bob", Names(play, peer));
			Assert.All(play.Find<NetworkPlayerConnectionInfo>(peer).playerList, n => Assert.Equal(Team.None, n.GetTeam()));
			Assert.Equal("box", BoxOf(play, peer, "Alice"));
		}
	}
}
