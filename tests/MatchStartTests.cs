/*
 * Plays matches from the lobby through to their end and checks every peer. After the host starts,
 * each peer should hold every player's object at its spawn point. Points earned on any peer should
 * move the red bar and the generator lights on all of them. Game over should show win or lose,
 * free the cursor and return every peer to the lobby for a new match. Score, Picture, RedBar and
 * Lights read or act on a single named peer, and the tests loop over peers to compare them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchStartTests
{
	/// <summary>
	/// Same order as the names given to Play in the three-peer tests, so results selected over it
	/// line up with the expected arrays.
	/// </summary>
	static readonly string[] Peers = { "Alice", "Bob", "Carol" };

	static void Score(Play play, string peer, Team team, int points)
	{
		NetworkScoreBoard board = play.Find<NetworkScoreBoard>(peer);
		// Runs on the named peer, so whichever peer earns the points, the others must learn of
		// them over the network.
		play[peer].Run(() => board.EarnTeamPoints(team, points));
	}

	static string Picture(Play play, string peer)
	{
		// Returns null when neither the win nor the lose image is drawn.
		GuiDraw picture = play.Screen(peer).FirstOrDefault(d => d.Image == "winTexture" || d.Image == "loseTexture");
		return picture == null ? null : picture.Image;
	}

	static float RedBar(Play play, string peer)
	{
		return play.Draw(peer, "redGuiStyle").Rect.width;
	}

	/// <summary>Ambient colour, then range and intensity of the red and the blue generator light.</summary>
	static void Lights(Play play, string peer, Color ambient, float redRange, float redIntensity, float blueRange, float blueIntensity)
	{
		// Lights are found by object name, the ambient colour is read on the peer through Run, and
		// all seven numbers must agree to within 0.0001.
		Light[] lights = play.FindAll<Light>(peer);
		Light red = lights.First(l => l.name == "GeneratorLight_Red");
		Light blue = lights.First(l => l.name == "GeneratorLight_Blue");
		Color shown = play[peer].Run(() => RenderSettings.ambientLight);
		Assert.Equal(new[] { ambient.r, ambient.g, ambient.b, redRange, redIntensity, blueRange, blueIntensity },
			new[] { shown.r, shown.g, shown.b, red.range, red.intensity, blue.range, blue.intensity }, (a, b) => System.Math.Abs(a - b) < 0.0001f);
	}

	[Fact]
	public void J4_EveryPeerHoldsEachPlayersObjectAtItsSpawnPoint()
	{
		Play play = new Play("Alice", "Bob", "Carol", "Dave");
		play.Choose("Red FPS", "Blue Racer", "Red Puzzle", "Blue Racer");
		// Clicks with no wait and steps the host twice to catch the loading screen. The host lists
		// itself as loaded and the other three as waiting.
		play.Click("Alice", "startTheGameButton", 0);
		play["Alice"].Step();
		play["Alice"].Step();
		Assert.Equal(new[] { "Alice loaded", "waiting for  Bob", "waiting for  Carol", "waiting for  Dave" },
			play.Screen("Alice").Where(d => d.Rect.x == 250).Select(d => d.Text));
		play.Wait(0.1f);
		Vector3[] spawn = { new Vector3(0, 0, -30), new Vector3(40, 0, 30), new Vector3(0, -1000, 0), new Vector3(50, 0, 30) };
		for (int peer = 0; peer < 4; peer++)
		{
			string name = play.Host.Peers[peer].Name;
			Assert.Equal(2, play[name].LoadedLevel);
			Assert.DoesNotContain(play.Screen(name), d => d.Text.StartsWith("waiting for"));
			NetworkPlayerScript[] players = play.FindAll<NetworkPlayerScript>(name);
			Assert.Equal(4, players.Length);
			foreach (NetworkPlayerScript player in players)
			{
				// The owner of the view ID is the owning peer's index, so exactly one player
				// object per peer is local.
				int owner = int.Parse(player.networkView.viewID.owner.ToString());
				Assert.Equal(owner == peer, player.localPlayer);
				// Carol's puzzle player stands at (0, 200, 0) on her own peer and at (0, −1000, 0)
				// on the others.
				Assert.Equal(owner == 2 && owner == peer ? new Vector3(0, 200, 0) : spawn[owner], player.transform.position);
			}
		}
	}

	[Fact]
	public void J5_AZeroScoreShowsWinOrLoseFreesTheCursorAndTakesAllBackToTheLobbyForANewMatch()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red FPS", "Blue Racer", "Red Puzzle");
		Color neutral = play["Bob"].Run(() => RenderSettings.ambientLight);
		Assert.True(play["Alice"].LockCursor && play["Bob"].LockCursor);
		// 150 red points end the match. Red Alice and Carol see the win image and blue Bob the
		// lose image, and every peer logs the result and Bob's stats once.
		Score(play, "Alice", Team.Red, 150);
		play.Wait(0.1f);
		Assert.Equal(new[] { "winTexture", "loseTexture", "winTexture" }, Peers.Select(p => Picture(play, p)));
		foreach (string peer in Peers)
		{
			Assert.Single(play.Log, "[" + peer + "] Game over, Red team wins");
			Assert.Single(play.Log, "[" + peer + "] Bob (Blue Racer) stats: ");
		}
		Assert.Contains("[Alice] Alice (Red FPS) stats: Points:150;", play.Log);
		Assert.All(Peers, p => Assert.True(play[p].ShowCursor && !play[p].LockCursor));
		// A second later every peer is back on level 1 with team and mode reset to None. A new
		// lobby then starts level 2 cleanly, with no picture and neutral lights.
		play.Wait(1);
		foreach (string peer in Peers)
		{
			Assert.Equal(1, play[peer].LoadedLevel);
			Assert.All(play.Find<NetworkPlayerConnectionInfo>(peer).playerList, n => Assert.Equal(Team.None + " " + GameMode.None, n.GetTeam() + " " + n.GetGameMode()));
		}
		play.Lobby("Blue FPS", "Red Racer", "Red Puzzle");
		foreach (string peer in Peers)
		{
			Assert.Equal(2, play[peer].LoadedLevel);
			Assert.Equal(3, play.FindAll<NetworkPlayerScript>(peer).Length);
			Assert.Null(Picture(play, peer));
			Lights(play, peer, neutral, 20, 1, 20, 1);
		}
	}

	[Fact]
	public void J6_PointsMoveBetweenTeamsAndTheBarLightsAndOtherPeersFollow()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red FPS", "Blue Racer", "Red Puzzle");
		Color neutral = play["Bob"].Run(() => RenderSettings.ambientLight);
		Score(play, "Alice", Team.Red, 30);
		play.Wait(0.3f);
		foreach (string peer in Peers)
		{
			// Each point moves the bar 4/3 pixel: 200 + 30 × 4/3 = 240, 240 − 90 × 4/3 = 120 and
			// 120 + 60 × 4/3 = 200. At 200 the lights are neutral.
			Assert.Equal(240, RedBar(play, peer));
			Lights(play, peer, new Color(0.04f * 0.5f + neutral.r, 0, 0), 24, 1.2f, 16, 0.96f);
		}
		Score(play, "Bob", Team.Blue, 90);
		play.Wait(0.1f);
		// 0.1 seconds after the blue points, Carol's bar is still between 240 and 120, and it
		// settles after 0.6 more seconds.
		Assert.InRange(RedBar(play, "Carol"), 121, 239);
		play.Wait(0.6f);
		foreach (string peer in Peers)
		{
			Assert.Equal(120, RedBar(play, peer));
			Lights(play, peer, new Color(0, neutral.g, 0.16f * 0.5f + neutral.b), 12, 0.84f, 28, 1.4f);
		}
		Score(play, "Carol", Team.Red, 60);
		play.Wait(0.5f);
		foreach (string peer in Peers)
		{
			Assert.Equal(200, RedBar(play, peer));
			Lights(play, peer, neutral, 20, 1, 20, 1);
		}
	}

	[Fact]
	public void GameOverThroughTheRpcEndsItEverywhereATieShowsLoseAndLaterPointsAreIgnored()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red FPS", "Blue Racer", "Red Puzzle");
		Color neutral = play["Bob"].Run(() => RenderSettings.ambientLight);
		NetworkScoreBoard board = play.Find<NetworkScoreBoard>("Bob");
		// Sends the score update as an RPC to all peers with 0 and 0, which ends the match on
		// every peer. The 100 points each team earns afterwards change neither the result nor the
		// lights.
		play["Bob"].Run(() => board.networkView.RPC("RPCUpdatePointScore", RPCMode.All, 0, 0));
		play.Wait(0.1f);
		Score(play, "Alice", Team.Red, 100);
		Score(play, "Bob", Team.Blue, 100);
		play.Wait(0.1f);
		foreach (string peer in Peers)
		{
			// Every peer, red or blue, sees the lose image and logs a blue win once.
			Assert.Equal("loseTexture", Picture(play, peer));
			Assert.Single(play.Log, "[" + peer + "] Game over, Blue team wins");
			Lights(play, peer, neutral, 20, 1, 20, 1);
		}
		play.Wait(1);
		Assert.All(Peers, peer => Assert.Equal(1, play[peer].LoadedLevel));
	}
}
