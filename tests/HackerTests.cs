/*
 * Plays hacker (puzzle) players through a live multi-peer session and checks what each peer's
 * objects and screen show. Players log in by clicking a node's map legend, and the jewel board is
 * read back from the peer's screen draws. To get a known match, Arrange writes jewels straight
 * into Bejeweled's private jewelBoard by reflection, and Match then clicks the two cells that
 * complete it. Some tests also change tunable fields (LevelingLength, ShotCooldownPeriod,
 * LockoutLength) on the live scripts before acting, so what they assert depends on those values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HackerTests
{
	/// <summary>
	/// Screen points the tests click to log in. Each is 32 pixels right of and below a legend's
	/// top-left corner, as Legend looks it up: 633 − 601 = 32, 375 − 343 = 32 and 873 − 841 = 32,
	/// for node 1 and node 2.
	/// </summary>
	const float Node1X = 633, Node1Y = 375, Node2Y = 873;

	/// <summary>
	/// Each peer holds one NetworkPuzzlePlayerScript per puzzle player, and localPlayer picks the
	/// one that peer owns; First throws if the peer has none.
	/// </summary>
	static NetworkPuzzlePlayerScript Hacker(Play play, string peer)
	{
		return play.FindAll<NetworkPuzzlePlayerScript>(peer).First(p => p.localPlayer);
	}

	/// <summary>
	/// Nodes are separate objects on each peer, so tests pass a different peer name to check that a
	/// state change reached the others.
	/// </summary>
	static NetworkHackerNodeScript Node(Play play, string peer, int id)
	{
		return play.FindAll<NetworkHackerNodeScript>(peer).First(n => n.NodeId == id);
	}

	/// <summary>
	/// Matches on rounded coordinates and takes the last matching draw, so the one drawn latest at
	/// that corner wins.
	/// </summary>
	static GuiDraw Legend(Play play, string peer, float y)
	{
		return play.Screen(peer).Last(d => Mathf.Round(d.Rect.x) == 601 && Mathf.Round(d.Rect.y) == y);
	}

	/// <summary>
	/// The one-second wait gives the login time to take effect before the caller checks the
	/// hacker's state.
	/// </summary>
	static void LogIn(Play play, string peer, float y = Node1Y)
	{
		play[peer].Click(Node1X, y);
		play.Wait(1);
	}

	/// <summary>
	/// The board is drawn from (60, 330) in 64-pixel cells, and the extra 32 lands on a cell's
	/// centre; for example, col 2 and row 1 click at (220, 426).
	/// </summary>
	static void ClickCell(Play play, string peer, int col, int row)
	{
		play[peer].Click(60 + 64 * col + 32, 330 + 64 * row + 32);
		play.Wait(0.06f);
	}

	/// <summary>The board as the screen shows it, [col, row] (Null where no jewel is drawn).</summary>
	static JewelType[,] Board(Play play, string peer)
	{
		// Every cell starts as Null, so a cell with no jewel drawn reads as Null.
		JewelType[,] board = new JewelType[8, 8];
		for (int c = 0; c < 8; c++)
		{
			for (int r = 0; r < 8; r++)
			{
				board[c, r] = JewelType.Null;
			}
		}
		foreach (GuiDraw d in play.Screen(peer).Where(d => d.Style == "jewelStyle"))
		{
			// Reverses the grid layout to find the cell, e.g. x 188 → (188 − 60) / 64 = 2, then
			// drops the first five characters of the image name and parses the rest as the
			// JewelType.
			board[((int)d.Rect.x - 60) / 64, ((int)d.Rect.y - 330) / 64] = (JewelType)System.Enum.Parse(typeof(JewelType), d.Image.Substring(5));
		}
		return board;
	}

	static bool HasMatch(JewelType[,] b)
	{
		// a is both a column and a row index; i stops at 5 so i + 2 reaches index 7, the board's
		// edge. The first test looks down column a and the second along row a. Only types are
		// compared, so three Nulls in a line also count.
		for (int a = 0; a < 8; a++)
		{
			for (int i = 0; i < 6; i++)
			{
				if (b[a, i] == b[a, i + 1] && b[a, i] == b[a, i + 2] || b[i, a] == b[i + 1, a] && b[i, a] == b[i + 2, a])
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>The first right or down neighbour swap that does (or does not) make a match.</summary>
	static int[] FindSwap(JewelType[,] b, bool matching)
	{
		// Scans column by column, and for each cell tries the right neighbour first and then the
		// one below; it returns {col, row, neighbourCol, neighbourRow}.
		for (int c = 0; c < 8; c++)
		{
			for (int r = 0; r < 8; r++)
			{
				foreach (int[] n in new[] { new[] { c + 1, r }, new[] { c, r + 1 } })
				{
					// Neighbours past index 7 lie off the board.
					if (n[0] > 7 || n[1] > 7)
					{
						continue;
					}
					// Swaps on a copy so the caller's board stays as the screen showed it.
					JewelType[,] s = (JewelType[,])b.Clone();
					s[c, r] = b[n[0], n[1]];
					s[n[0], n[1]] = b[c, r];
					if (HasMatch(s) == matching)
					{
						return new[] { c, r, n[0], n[1] };
					}
				}
			}
		}
		// Callers index the result directly, so they depend on the board having such a swap.
		return null;
	}

	static object JewelBoard(Play play, string peer)
	{
		// Reads the private jewelBoard field of the local hacker's Bejeweled component; the value
		// is handled only through reflection, as object.
		return typeof(Bejeweled).GetField("jewelBoard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Hacker(play, peer).GetComponent<Bejeweled>());
	}

	static void SetJewel(object board, int col, int row, JewelType type)
	{
		// Fetches the jewel with GetJewel(col, row) and sets its type with SetJewelType, both by
		// reflection. Nothing waits for the screen to redraw.
		object jewel = board.GetType().GetMethod("GetJewel").Invoke(board, new object[] { col, row });
		jewel.GetType().GetMethod("SetJewelType").Invoke(jewel, new object[] { type });
	}

	/// <summary>
	/// Lays out a board without matches but for a run of `run` jewels of `type` along the top row
	/// that the swap of (2, 1) with (2, 0) completes.
	/// </summary>
	static void Arrange(Play play, string peer, JewelType type, int run, int topRow = 0)
	{
		object board = JewelBoard(play, peer);
		// Every type except the one for the run and Null; the fill below uses only the first four,
		// so there must be at least four.
		JewelType[] others = System.Enum.GetValues(typeof(JewelType)).Cast<JewelType>().Where(t => t != type && t != JewelType.Null).ToArray();
		for (int c = 0; c < 8; c++)
		{
			for (int r = 0; r < 8; r++)
			{
				// Along a row or a column, c + r steps by one, so neighbouring cells cycle through
				// four different types and no three in a line match. The run's type is left out,
				// so only the jewels placed below carry it.
				SetJewel(board, c, r, others[(c + r) % 4]);
			}
		}
		// run 3 sets columns 0 and 1, run 4 adds 3, and run 5 adds 4. Moving the jewel at (2,
		// topRow + 1) into column 2 then joins them into one run of `run`.
		foreach (int c in new[] { 0, 1, 3, 4 }.Take(run - 1))
		{
			SetJewel(board, c, topRow, type);
		}
		SetJewel(board, 2, topRow + 1, type);
	}

	static void Match(Play play, string peer, JewelType type, int run = 3)
	{
		// Match swaps rows 1 and 0, so it relies on Arrange's default topRow of 0.
		Arrange(play, peer, type, run);
		// The first click selects (2, 1) and the second swaps it with (2, 0). The one-second wait
		// covers the clearing and refilling.
		ClickCell(play, peer, 2, 1);
		ClickCell(play, peer, 2, 0);
		play.Wait(1);
	}

	static bool Shown(NetworkHackerNodeScript node, string beam)
	{
		// Reads a private GameObject field of the node by name (such as "redLightbeam" or
		// "shield") and reports whether its renderer is enabled.
		return ((GameObject)typeof(NetworkHackerNodeScript).GetField(beam, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(node)).renderer.enabled;
	}

	static string Stats(Play play, string peer)
	{
		// Runs on the peer and returns the stats string of its own player node; tests look for
		// parts such as "Deaths:1;".
		return play[peer].Run(() => play.FindAll<NetworkPlayerScript>(peer).First(p => p.localPlayer).GetPlayerNode().DEBUG_GetStats());
	}

	static void Until(Play play, System.Func<bool> done, float seconds)
	{
		// Checks done before each 0.1-second wait, so it returns at once if done is already true.
		// It doesn't fail when time runs out; the caller's asserts do that.
		for (float t = 0; t < seconds && !done(); t += 0.1f)
		{
			play.Wait(0.1f);
		}
	}

	static int Count(Play play, string text)
	{
		// Log lines carry the peer's name in brackets, as in "[Alice] sound matchSound".
		return play.Log.Count(l => l.Contains(text));
	}

	[Fact]
	public void J26_MapLegendsLogInToHarvestOrFight()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red Puzzle", "Blue Puzzle", "Blue Puzzle");
		// The same node 1 legend is styled by the viewer's team: an enemy base for red Alice and
		// her own base for blue Bob. Node 2, at y 841, starts locked.
		Assert.Equal("EnemyBaseStyle", Legend(play, "Alice", 343).Style);
		Assert.Equal("OwnBaseStyle", Legend(play, "Bob", 343).Style);
		Assert.Equal("LockedStyle", Legend(play, "Alice", 841).Style);
		Assert.Contains(play.Screen("Alice"), d => d.Text == "Bob" && d.Style == "PlayerNameStyle");
		Assert.Contains(play.Screen("Alice"), d => d.Image == "HackerIconBlue");

		// A hacker alone on a node harvests and is shown a full 8 × 8 board of 64 jewel draws, and
		// the other team's map underlines that node in red.
		LogIn(play, "Alice");
		Assert.Equal(HackerStateEnum.Harvesting, Hacker(play, "Alice").GetState());
		Assert.Equal(64, play.Screen("Alice").Count(d => d.Style == "jewelStyle"));
		Assert.Contains(play.Screen("Bob"), d => d.Style == "UnderlyStyleRed" && d.Rect.y == 343);

		// A hacker of the other team logging into the same node puts both hackers into HFighting.
		LogIn(play, "Bob");
		Assert.Equal(HackerStateEnum.HFighting, Hacker(play, "Bob").GetState());
		Assert.Equal(HackerStateEnum.HFighting, Hacker(play, "Alice").GetState());

		// Carol clicks the node that is already in a fight, then the locked node 2, and neither
		// click logs her in.
		LogIn(play, "Carol");
		LogIn(play, "Carol", Node2Y);
		Assert.Equal(HackerStateEnum.LoggedOut, Hacker(play, "Carol").GetState());
	}

	[Fact]
	public void J27_BoardSelectsSwapsClearsAndRefills()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Puzzle", "Red Racer");
		LogIn(play, "Alice");
		// A new board is full and has no match standing.
		JewelType[,] board = Board(play, "Alice");
		Assert.DoesNotContain(JewelType.Null, board.Cast<JewelType>());
		Assert.False(HasMatch(board));

		// Clicking the first cell draws the highlight at that cell's top-left. After a swap that
		// makes no match, the board reads back unchanged 0.3 seconds later.
		int[] idle = FindSwap(board, false);
		ClickCell(play, "Alice", idle[0], idle[1]);
		Assert.Contains(play.Screen("Alice"), d => d.Image == "highlightImage" && d.Rect.x == 60 + 64 * idle[0] && d.Rect.y == 330 + 64 * idle[1]);
		ClickCell(play, "Alice", idle[2], idle[3]);
		play.Wait(0.3f);
		Assert.Equal(board, Board(play, "Alice"));

		// After a swap that makes a match, the match sound is logged and the board is refilled
		// with no gaps and no match standing.
		int[] swap = FindSwap(board, true);
		ClickCell(play, "Alice", swap[0], swap[1]);
		ClickCell(play, "Alice", swap[2], swap[3]);
		play.Wait(1);
		Assert.True(Count(play, "[Alice] sound matchSound") >= 1);
		board = Board(play, "Alice");
		Assert.DoesNotContain(JewelType.Null, board.Cast<JewelType>());
		Assert.False(HasMatch(board));

		Network_ItemManager items = play.Find<Network_ItemManager>("Alice");
		StaticItemList list = play.Find<StaticItemList>("Alice");
		// A match of four Green jewels gives the red team a RacerItem that isn't premium, and a
		// match of five gives one that is.
		Match(play, "Alice", JewelType.Green, 4);
		Assert.Contains(items.redTeamItems, i => i != null && list.GetItemByID(i.itemID) is RacerItem && !i.isPremium);
		Match(play, "Alice", JewelType.Green, 5);
		Assert.Contains(items.redTeamItems, i => i != null && list.GetItemByID(i.itemID) is RacerItem && i.isPremium);

		// Empties every cell, then starts the private RefillBoard coroutine on Alice's peer, so
		// that the refill can be seen putting White jewels on the board.
		object jewels = JewelBoard(play, "Alice");
		for (int c = 0; c < 8; c++)
		{
			for (int r = 0; r < 8; r++)
			{
				SetJewel(jewels, c, r, JewelType.Null);
			}
		}
		Bejeweled bejeweled = Hacker(play, "Alice").GetComponent<Bejeweled>();
		play["Alice"].Run(() => bejeweled.StartCoroutine((System.Collections.IEnumerator)typeof(Bejeweled).GetMethod("RefillBoard", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bejeweled, null)));
		play.Wait(1);
		Assert.Contains(JewelType.White, Board(play, "Alice").Cast<JewelType>());
	}

	[Fact]
	public void J28_HarvestingFallsFillsScoresLevelsAndLogsOut()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Puzzle", "Blue Puzzle");
		NetworkPuzzlePlayerScript alice = Hacker(play, "Alice"), bob = Hacker(play, "Bob");
		LogIn(play, "Alice");
		// Two seconds after login the progress is under 50, since it falls while harvesting.
		play.Wait(1.1f);
		Assert.True(alice.GetProgress() < 50);
		float red = play.Screen("Alice").First(d => d.Image == "redTeamEnergyBarTexture").Rect.width;
		// A three-White match widens the red team's energy bar and shows a "+2" rising over the
		// board.
		Match(play, "Alice", JewelType.White);
		Assert.True(play.Screen("Alice").First(d => d.Image == "redTeamEnergyBarTexture").Rect.width > red);
		Assert.Contains(play.Screen("Alice"), d => d.Style == "flyUpTextStyle" && d.Text == "+2");

		play.Click("Alice", "LogoutButtonNormalStyle");
		Assert.Equal(HackerStateEnum.LoggedOut, alice.GetState());
		// After a normal logout, node 1's legend shows 30, and clicking it doesn't log her back in
		// while it does.
		Assert.Equal("30", Legend(play, "Alice", 343).Text);
		LogIn(play, "Alice");
		Assert.Equal(HackerStateEnum.LoggedOut, alice.GetState());
		play["Alice"].Run(() => Node(play, "Alice", 2).UnlockForTeam(Team.Red));
		LogIn(play, "Alice", Node2Y);
		Assert.Equal(HackerStateEnum.Harvesting, alice.GetState());
		// The node 1 counter, 30 at logout, has dropped to 26–29 by the time she is harvesting on
		// node 2.
		Assert.InRange(alice.GetLockoutCounterValue(1), 26, 29);

		// A LevelingLength of 1 makes the Leveling state end quickly, so the test only has to wait
		// two seconds to see Harvesting again.
		bob.LevelingLength = 1;
		LogIn(play, "Bob");
		float progress = bob.GetProgress();
		Match(play, "Bob", JewelType.White);
		// A single three-jewel match raises progress by 5 to 6, and the loop uses five-jewel
		// matches, up to 8 of them, to reach a level-up.
		Assert.InRange(bob.GetProgress() - progress, 5, 6);
		for (int i = 0; i < 8 && bob.GetState() == HackerStateEnum.Harvesting; i++)
		{
			Match(play, "Bob", JewelType.White, 5);
		}
		Assert.Equal(HackerStateEnum.Leveling, bob.GetState());
		Assert.Equal(2, bob.GetLevel());
		// Node 1 as Alice's peer sees it now has one shield after Bob's level-up, and back in
		// Harvesting Bob's max progress is 120.
		Assert.Equal(1, Node(play, "Alice", 1).GetShieldCount());
		Assert.Contains(play.Screen("Bob"), d => d.Style == "HackerLevelUp_1" && d.Text == "2");
		play.Wait(2);
		Assert.Equal(HackerStateEnum.Harvesting, bob.GetState());
		Assert.Equal(120, bob.GetMaxProgress());
	}

	[Fact]
	public void J29_ShotNodeHurtsHackersUntilBootedOrRetreat()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red FPS", "Blue Puzzle", "Blue Puzzle");
		NetworkPuzzlePlayerScript bob = Hacker(play, "Bob"), carol = Hacker(play, "Carol");
		// A one-second cooldown keeps the repeated shots coming within the short waits below.
		// Carol starts at level 2 so the boot can be seen taking a level.
		bob.ShotCooldownPeriod = 1;
		carol.ShotCooldownPeriod = 1;
		play["Carol"].Run(() => carol.SetLevel(2));
		LogIn(play, "Bob");
		LogIn(play, "Carol");
		// Half a second of Fire1 from the red FPS player puts Bob under fire, drops his progress
		// and switches his logout button to the attacked style. Without more shots he is back to
		// Harvesting after 2.5 seconds.
		play["Alice"].Axes["Fire1"] = 1;
		play.Wait(0.5f);
		play["Alice"].Axes["Fire1"] = 0;
		Assert.Equal(HackerStateEnum.UnderFire, bob.GetState());
		Assert.True(bob.GetProgress() < 50);
		Assert.Contains(play.Screen("Bob"), d => d.Style == "DamageOverlayStyle");
		Assert.NotNull(play.Draw("Bob", "LogoutButtonAttackedStyle"));
		play.Wait(2.5f);
		Assert.Equal(HackerStateEnum.Harvesting, bob.GetState());

		play["Alice"].Axes["Fire1"] = 1;
		play.Wait(0.5f);
		// A logout under fire sets a 60-second lockout on node 1, against the 30 seconds after a
		// normal logout.
		play.Click("Bob", "LogoutButtonAttackedStyle");
		Assert.Equal(HackerStateEnum.LoggedOut, bob.GetState());
		Assert.Equal(60, bob.GetLockoutCounterValue(1));
		// Fires for up to 8 seconds until Carol is booted. Booting takes her from level 2 to 1,
		// sets a 20-second lockout and counts a death for her and a kill for Alice.
		Until(play, () => carol.GetState() == HackerStateEnum.Booted, 8);
		play["Alice"].Axes["Fire1"] = 0;
		Assert.Equal(HackerStateEnum.Booted, carol.GetState());
		Assert.Equal(1, carol.GetLevel());
		Assert.Equal(20, carol.GetLockoutCounterValue(1));
		Assert.Contains(play.Screen("Carol"), d => d.Image == "HackerBootedImage");
		Assert.Contains("Deaths:1;", Stats(play, "Carol"));
		Assert.Contains("Kills:1;", Stats(play, "Alice"));
	}

	[Fact]
	public void J30_FightCountdownScoresWithBonusToTheGoal()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red Puzzle", "Blue Puzzle", "Blue Puzzle");
		NetworkPuzzlePlayerScript alice = Hacker(play, "Alice");
		LogIn(play, "Bob");
		LogIn(play, "Carol");
		// Clicks without LogIn's full wait so that the fight countdown can be checked half a
		// second in, while it shows image 2. The further 3.5 seconds lets the fight start.
		play["Alice"].Click(Node1X, Node1Y);
		play.Wait(0.5f);
		Assert.Contains(play.Screen("Bob"), d => d.Style == "ChallengerNameStyle" && d.Text == "Alice");
		Assert.Contains(play.Screen("Bob"), d => d.Image == "HackerFightCountDownImages2");
		play.Wait(3.5f);
		NetworkHackerNodeScript node = Node(play, "Bob", 1);
		// The same three-White match scores 5 for red Alice and 3 for blue Bob, and Bob's screen
		// shows his 3 at x 530.
		Match(play, "Alice", JewelType.White);
		Assert.Equal(5, node.GetRedHackerFightScore());
		Match(play, "Bob", JewelType.White);
		Assert.Equal(3, node.GetBlueHackerFightScore());
		Assert.Contains(play.Screen("Bob"), d => d.Rect.x == 530 && d.Text == "3");
		// Up to six five-jewel matches win the fight. Node 1 passes to red, Alice harvests at
		// level 2, and both blue hackers are booted.
		for (int i = 0; i < 6 && alice.GetState() == HackerStateEnum.HFighting; i++)
		{
			Match(play, "Alice", JewelType.White, 5);
		}
		Assert.Equal(Team.Red, node.GetCurrentTeam());
		Assert.Equal(HackerStateEnum.Harvesting, alice.GetState());
		Assert.Equal(2, alice.GetLevel());
		Assert.Equal(HackerStateEnum.Booted, Hacker(play, "Bob").GetState());
		Assert.Equal(HackerStateEnum.Booted, Hacker(play, "Carol").GetState());
	}

	[Fact]
	public void J31_NodeFollowsOwnerShieldsAndRubbleUnlocks()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red Puzzle", "Blue Puzzle", "Blue FPS");
		NetworkPuzzlePlayerScript alice = Hacker(play, "Alice"), bob = Hacker(play, "Bob");
		LogIn(play, "Alice");
		NetworkHackerNodeScript node = Node(play, "Bob", 1);
		Network_SentryGunAI turret = play.Find<Network_SentryGunAI>("Bob");
		// Node and turret are checked on Bob's peer, so they show that the red owner reached other
		// peers: the red beam, the red texture, the minimap and missile-target teams, and the
		// turret active for red.
		play["Alice"].Run(() => alice.ApplyTurretItem(1.5f, 2));
		play.Wait(0.2f);
		Assert.True(Shown(node, "redLightbeam") && !Shown(node, "blueLightbeam"));
		Assert.Equal("redTeamTex", node.transform.Find("Hackernode").renderer.material.mainTexture.name);
		Assert.Equal(Team.Red, node.GetComponent<MiniMapElement>().team);
		Assert.Equal(Team.Red, node.GetComponent<Racer_Missile_Target>().targetTeam);
		Assert.True(turret.IsActive() && turret.GetTeam() == Team.Red);

		play["Alice"].Run(() =>
		{
			// With stop-time items of 0.5 and 1.5, the shield is up and the beam hidden at 1
			// second, and both are back as before by 2 seconds.
			alice.ApplyStopTimeItem(0.5f);
			alice.ApplyStopTimeItem(1.5f);
		});
		play.Wait(1);
		Assert.True(Shown(node, "shield") && !Shown(node, "redLightbeam"));
		play.Wait(1);
		Assert.True(!Shown(node, "shield") && Shown(node, "redLightbeam"));

		play["Alice"].Run(() => alice.ApplyStopTimeItem(0.5f));
		// Logging out clears the node's team, turns off the turret and the beam, and the shield
		// count is 0 half a second later.
		play.Click("Alice", "LogoutButtonNormalStyle");
		Assert.Equal(Team.None, node.GetCurrentTeam());
		Assert.False(turret.IsActive() || Shown(node, "redLightbeam"));
		play.Wait(0.5f);
		Assert.Equal(0, node.GetShieldCount());

		foreach (string peer in new[] { "Alice", "Bob", "Carol" })
		{
			// Shortened to 3 seconds on every peer so that relocking happens within the test.
			play.Find<UnlockableNodeRubble>(peer).timeBeforeLockingAgain = 3;
		}
		play["Carol"].Axes["Fire1"] = 1;
		// Carol shoots the rubble until node 2 unlocks, for up to 5 seconds. Bob's screen
		// announces it for blue, and red Alice's legend turns to UnlockedStyleTheirs.
		Until(play, () => !Node(play, "Bob", 2).isLocked, 5);
		play["Carol"].Axes["Fire1"] = 0;
		Assert.Contains(play.Screen("Bob"), d => d.Text == "Hacker Node Unlocked for Blue Team");
		Assert.Equal("UnlockedStyleTheirs", Legend(play, "Alice", 841).Style);
		LogIn(play, "Bob", Node2Y);
		Assert.Equal(HackerStateEnum.Harvesting, bob.GetState());
		// 1 second in LogIn plus 2.5 here is past the 3-second relock, which logs Bob out and
		// locks the node again.
		play.Wait(2.5f);
		Assert.Equal(HackerStateEnum.LoggedOut, bob.GetState());
		Assert.True(Node(play, "Bob", 2).isLocked);

		play["Carol"].Axes["Fire1"] = 1;
		Until(play, () => !Node(play, "Bob", 2).isLocked, 5);
		play["Carol"].Axes["Fire1"] = 0;
		// Unlocked again with nobody on it, the node relocks on every peer within 3 seconds and
		// the legend returns to LockedStyle.
		play.Wait(3);
		Assert.All(new[] { "Alice", "Bob", "Carol" }, p => Assert.True(Node(play, p, 2).isLocked));
		Assert.Equal("LockedStyle", Legend(play, "Alice", 841).Style);
	}

	[Fact]
	public void J32_HudDrawsStateTeamAndNodeAndItemsApply()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Puzzle", "Blue Puzzle");
		NetworkPuzzlePlayerScript alice = Hacker(play, "Alice");
		// Logged out, the HUD draws the red logged-out images and no progress bar.
		Assert.Contains(play.Screen("Alice"), d => d.Image == "LoggedoutBaseImageRed");
		Assert.Contains(play.Screen("Alice"), d => d.Image == "LoggedoutOverlayImageRed");
		Assert.Null(play.Draw("Alice", "progressBarStyle"));
		LogIn(play, "Alice");
		play.Wait(2);
		List<GuiDraw> screen = play.Screen("Alice");
		Assert.Contains(screen, d => d.Image == "loggedinBaseImageRed");
		Assert.Contains(screen, d => d.Image == "LoggedinOverlayImageRed");
		Assert.Contains(screen, d => d.Image == "BlueBaseTag");
		// The progress bar is 4 pixels per point, give or take 8; for example, progress 40 allows
		// widths 152 to 168.
		Assert.InRange(play.Draw("Alice", "progressBarStyle").Rect.width, 4 * alice.GetProgress() - 8, 4 * alice.GetProgress() + 8);
		Assert.NotNull(play.Draw("Alice", "LogoutButtonNormalStyle"));

		DamageReceiver turret = play.Find<Network_SentryGunAI>("Alice").GetComponent<DamageReceiver>();
		int health = turret.maxHealth;
		// The first turret item leaves maxHealth as it is, and the second multiplies it by 1.5 and
		// truncates, e.g. 100 → 150.
		play["Alice"].Run(() => alice.ApplyTurretItem(1.5f, 2));
		Assert.Equal(health, turret.maxHealth);
		play["Alice"].Run(() => alice.ApplyTurretItem(1.5f, 2));
		Assert.Equal((int)(health * 1.5f), turret.maxHealth);
		// Pressing key 1 uses the level-up item: level 2, the Leveling state, and "2" in both the
		// popup and the level panel.
		play.AddItem("Alice", MatchLevel.LevelUpItemID);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.1f);
		Assert.Equal(2, alice.GetLevel());
		Assert.Equal(HackerStateEnum.Leveling, alice.GetState());
		Assert.Contains(play.Screen("Alice"), d => d.Style == "HackerLevelUp_1" && d.Text == "2");
		Assert.Equal("2", play.Draw("Alice", "LevelPanelStyle").Text);
		// With 20 extra levels, the level stops at LevelCap.
		play.Find<PuzzleItem_LevelUp>("Alice").numExtraLevels = 20;
		play.AddItem("Alice", MatchLevel.LevelUpItemID);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.1f);
		Assert.Equal(alice.LevelCap, alice.GetLevel());
		// Bob joining the node gives him the fighting overlay and the refresh-style logout button.
		LogIn(play, "Bob");
		Assert.Contains(play.Screen("Bob"), d => d.Image == "FightingOverlayImageBlue");
		Assert.NotNull(play.Draw("Bob", "LogoutButtonRefreshStyle"));
	}

	[Fact]
	public void StatesReactToShotsClicksAndDamageFormula()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Puzzle", "Blue Puzzle");
		NetworkPuzzlePlayerScript alice = Hacker(play, "Alice"), bob = Hacker(play, "Bob");
		NetworkPlayer shooter = bob.GetPlayerNode().networkPlayer;
		// While logged out, a shot returns false and the main button leaves the state LoggedOut.
		Assert.False(play["Alice"].Run(() => alice.OnBeingShot(5, shooter)));
		play["Alice"].Run(() => alice.OnMainButtonClicked());
		Assert.Equal(HackerStateEnum.LoggedOut, alice.GetState());

		play["Alice"].Run(() => alice.SetLevel(3));
		LogIn(play, "Alice");
		// Runs in one step on the peer so that no time passes between readings; each entry is the
		// progress lost to one call.
		float[] drops = play["Alice"].Run(() =>
		{
			float p0 = alice.GetProgress();
			alice.OnBeingShot(5, shooter);
			float p1 = alice.GetProgress();
			alice.OnBeingShot(10, shooter);
			float p2 = alice.GetProgress();
			alice.DecreaseProgress();
			float p3 = alice.GetProgress();
			alice.SetLevel(8);
			alice.DecreaseProgress();
			return new[] { p0 - p1, p1 - p2, p2 - p3, p3 - alice.GetProgress() };
		});
		// At level 3, shots of 5 and 10 take off 4.5 and 6.5, and DecreaseProgress takes off 3. At
		// level 8, DecreaseProgress takes off 5.
		Assert.Equal(new[] { 4.5f, 6.5f, 3f, 5f }, drops);
		Assert.Equal(HackerStateEnum.UnderFire, alice.GetState());
		// Clicking node 2's legend while logged in on node 1 leaves the current node as 1.
		play["Alice"].Run(() => alice.OnNodeLegendClicked(Node(play, "Alice", 2).gameObject));
		Assert.Equal(1, alice.GetCurrentNodeScript().NodeId);

		LogIn(play, "Bob");
		Assert.Equal(HackerStateEnum.HFighting, alice.GetState());
		// While fighting, a shot returns false, the main button changes nothing and red's fight
		// bonus stays 0.
		Assert.False(play["Alice"].Run(() => alice.OnBeingShot(5, shooter)));
		play["Alice"].Run(() => alice.OnMainButtonClicked());
		Assert.Equal(HackerStateEnum.HFighting, alice.GetState());
		Assert.Equal(0, Node(play, "Alice", 1).GetHackerFightBonus(Team.Red));

		// When Bob logs out, the fight ends, the node shows the red beam without a shield, and
		// Alice goes back to Harvesting with her level raised from 8 to 9.
		play["Bob"].Run(() => bob.Logout());
		play.Wait(0.1f);
		Assert.False(Node(play, "Alice", 1).GetIsHackerFighting());
		Assert.True(!Shown(Node(play, "Alice", 1), "shield") && Shown(Node(play, "Alice", 1), "redLightbeam"));
		Assert.Equal(HackerStateEnum.Harvesting, alice.GetState());
		Assert.Equal(9, alice.GetLevel());
	}

	[Fact]
	public void BootingDropsALevelButNeverBelowOne()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Puzzle", "Blue FPS");
		NetworkPuzzlePlayerScript alice = Hacker(play, "Alice");
		NetworkPlayer shooter = play.Find<NetworkFPSPlayerScript>("Alice").GetPlayerNode().networkPlayer;
		foreach (int level in new[] { 1, 3 })
		{
			play["Alice"].Run(() => alice.SetLevel(level));
			// A LockoutLength of 0 lets her log straight back in on the next pass.
			alice.LockoutLength = 0;
			LogIn(play, "Alice");
			// A shot of 1000 boots her, and the level drops by one but stays at least 1: 1 stays 1
			// and 3 becomes 2.
			play["Alice"].Run(() => alice.OnBeingShot(1000, shooter));
			Assert.Equal(HackerStateEnum.Booted, alice.GetState());
			Assert.Equal(System.Math.Max(1, level - 1), alice.GetLevel());
			play.Wait(1.1f);
		}
	}

	[Fact]
	public void LegendStyleFollowsViewerReservationAndBase()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Puzzle", "Blue Puzzle");
		// Each entry is Alice's legend style and Bob's, for reservedTeam None, Red and Blue in
		// turn.
		string[] expected = { "EnemyBaseStyle OwnBaseStyle", "OwnMiddleStyle EnemyMiddleStyle", "EnemyMiddleStyle OwnMiddleStyle" };
		Team[] reserved = { Team.None, Team.Red, Team.Blue };
		for (int i = 0; i < 3; i++)
		{
			foreach (string peer in new[] { "Alice", "Bob" })
			{
				Node(play, peer, 1).reservedTeam = reserved[i];
			}
			// The short wait lets both screens redraw after the change.
			play.Wait(0.04f);
			Assert.Equal(expected[i], Legend(play, "Alice", 343).Style + " " + Legend(play, "Bob", 343).Style);
		}
		// With node 1 reserved for Blue, blue Bob's legend is drawn as a Button and Alice's as a
		// Box.
		Assert.Equal("Button", Legend(play, "Bob", 343).Kind);
		Assert.Equal("Box", Legend(play, "Alice", 343).Kind);
	}

	[Fact]
	public void MatchesAreFoundAlongRowsAndColumnsToTheBoardsEdge()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Puzzle", "Blue Puzzle");
		// Arrange leaves White at (0, 0), (1, 0) and (2, 1), which are in no line. The cells added
		// give a column of 3 at the right edge, a row of 4 from the left edge on row 7 ((7, 7) is
		// cut off from it by columns 4–6), and a row of 3 on row 2.
		Arrange(play, "Alice", JewelType.White, 3);
		object board = JewelBoard(play, "Alice");
		int[][] cells = { new[] { 7, 5 }, new[] { 7, 6 }, new[] { 7, 7 }, new[] { 0, 7 }, new[] { 1, 7 }, new[] { 2, 7 }, new[] { 3, 7 }, new[] { 3, 2 }, new[] { 4, 2 }, new[] { 5, 2 } };
		foreach (int[] cell in cells)
		{
			SetJewel(board, cell[0], cell[1], JewelType.White);
		}
		Bejeweled bejeweled = Hacker(play, "Alice").GetComponent<Bejeweled>();
		// Calls the private GetMatchList and compares the sizes of the matches it finds, sorted.
		IEnumerable<object> matches = (IEnumerable<object>)typeof(Bejeweled).GetMethod("GetMatchList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bejeweled, null);
		Assert.Equal(new[] { 3, 3, 4 }, matches.Select(m => ((System.Collections.ICollection)m).Count).OrderBy(n => n));
	}
}
