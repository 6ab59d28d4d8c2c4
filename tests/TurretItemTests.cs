/*
 * Checks turrets and team items across peers: a hacker's turret item raising and upgrading a node
 * turret, its target choice and death, racer item boxes, hotkeys and the debug item panel,
 * weighted item lists, and a full team inventory. Helpers find a named player on a given peer,
 * move a player on its owning peer, and poll a condition for up to a number of seconds. Most
 * checks run on every peer in Both, so the server's state and its replicas are compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TurretItemTests
{
	static readonly string[] Both = { "Alice", "Bob" };

	/// <summary>
	/// Returns the first player on the peer whose node has this name.
	/// </summary>
	static NetworkPlayerScript PlayerOf(Play play, string peer, string name)
	{
		return play.FindAll<NetworkPlayerScript>(peer).First(p => p.GetPlayerNode().playerName == name);
	}

	static int Health(Play play, string peer, string name)
	{
		return PlayerOf(play, peer, name).GetComponent<DamageReceiver>().GetHealth();
	}

	/// <summary>Moves NAME's own player (on its own peer) to a point; the others follow its stream.</summary>
	static void Put(Play play, string name, Vector3 position)
	{
		NetworkPlayerScript player = PlayerOf(play, name, name);
		play[name].Run(() => player.transform.position = position);
	}

	/// <summary>
	/// Polls done every 0.1 s until it holds or seconds pass, then returns one last check; with
	/// seconds 6 that is at most 60 waits.
	/// </summary>
	static bool WaitFor(Play play, System.Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f)
		{
			play.Wait(0.1f);
		}
		return done();
	}

	[Fact]
	public void J33_TheTurretItemRaisesTheNodesTurretWhichShootsARivalAndIsKilledByHim()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Blue Puzzle", "Red FPS");
		// Alice logs in to node 1 by clicking it; until the turret item is used, the turret is
		// inactive and parked at the hidden point on both peers.
		play["Alice"].Click(633, 375);
		play.Wait(1);
		foreach (string peer in Both)
		{
			Network_SentryGunAI turret = play.Find<Network_SentryGunAI>(peer);
			Assert.False(turret.IsActive());
			Assert.Equal(MatchLevel.HiddenPoint, turret.transform.position);
		}

		play.AddItem("Alice", MatchLevel.TurretItemID);
		play.Wait(0.1f);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.2f);
		foreach (string peer in Both)
		{
			Network_SentryGunAI turret = play.Find<Network_SentryGunAI>(peer);
			Assert.True(turret.IsActive());
			Assert.True(turret.IsUnlockedForTeam(Team.Blue));
			Assert.Equal(new Vector3(6, 0, 50), turret.transform.position);
			Assert.Equal(Color.blue.b, turret.GetComponent<Renderer>().material.color.b);
		}

		// Bob stands 25 units in front of the raised turret at (6, 0, 50), and both peers must
		// then agree on his lowered health.
		Put(play, "Bob", new Vector3(6, 0, 25));
		Assert.True(WaitFor(play, () => Health(play, "Bob", "Bob") < 100, 6));
		play.Wait(0.1f);
		Assert.Equal(Health(play, "Bob", "Bob"), Health(play, "Alice", "Bob"));

		// Bob fires until the turret dies; it is then inactive, locked for Blue and back at the
		// hidden point on both peers, and only Bob gets the kill message and a rating of 2.
		play["Bob"].Axes["Fire1"] = 1;
		Assert.True(WaitFor(play, () => !play.Find<Network_SentryGunAI>("Alice").IsActive(), 6));
		play.Wait(0.1f);
		foreach (string peer in Both)
		{
			Network_SentryGunAI turret = play.Find<Network_SentryGunAI>(peer);
			Assert.False(turret.IsActive());
			Assert.False(turret.IsUnlockedForTeam(Team.Blue));
			Assert.Equal(MatchLevel.HiddenPoint, turret.transform.position);
		}
		Assert.Equal("You killed a turret", play.Draw("Bob", "centerMessageBoardGUIStyle").Text);
		Assert.Equal("2", play.Draw("Bob", "SoldierKillRatingNormal_Red").Text);
		Assert.Null(play.Draw("Alice", "centerMessageBoardGUIStyle"));
	}

	static ItemInstance[] RedItems(Play play, string peer)
	{
		return play.Find<Network_ItemManager>(peer).redTeamItems;
	}

	static void ClickImage(Play play, string peer, string image)
	{
		Rect r = play.Screen(peer).First(d => d.Image == image).Rect;
		play[peer].Click(r.x + r.width / 2, r.y + r.height / 2);
		play.Wait(0.2f);
	}

	[Fact]
	public void J34_ARacersBoxItemsHotkeysKeysClicksAndTheDebugPanelFillAndEmptyTheTeamInventory()
	{
		Play play = new Play("Alice", "Bob");
		// DebugItems is on only while the lobby builds the match, and is turned off again so other
		// tests start without it.
		GameHost.DebugItems = true;
		play.Lobby("Red Racer", "Blue FPS");
		GameHost.DebugItems = false;
		// Driving forward for 3.4 s hits the item box: both peers get a premium shield in slot 0
		// and the box moves to the hidden point.
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(3.4f);
		play["Alice"].Axes["Vertical"] = 0;
		foreach (string peer in Both)
		{
			Assert.Equal(MatchLevel.ShieldItemID, RedItems(play, peer)[0].itemID);
			Assert.True(RedItems(play, peer)[0].isPremium);
			Assert.Equal(MatchLevel.HiddenPoint, play.Find<RacerItemBox>(peer).transform.position);
		}
		Assert.NotNull(play.Screen("Alice").FirstOrDefault(d => d.Image == "shieldItemIconPremium"));
		Assert.Equal("Alice collected Item Shield", play.Draw("Alice", "messageBoardGUIStyle").Text);
		Assert.Null(play.Draw("Bob", "messageBoardGUIStyle"));

		Network_DEBUGItemFunctions debug = play.Find<Network_DEBUGItemFunctions>("Alice");
		// The debug panel shows an unlocked cursor; clicking the turret icon grays it, Keypad2
		// plays the use-fail sound, and Space uses the shield, leaving slot 0 empty and the turret
		// in slot 1.
		Assert.True(play["Alice"].Run(() => Screen.showCursor && !Screen.lockCursor));
		ClickImage(play, "Alice", "turretItemIcon");
		Assert.NotNull(play.Screen("Alice").FirstOrDefault(d => d.Image == "turretItemIconGray"));
		play["Alice"].PressKey(KeyCode.Keypad2);
		play.Wait(0.2f);
		Assert.Contains("[Alice] sound itemUseFailSound", play.Log);
		play["Alice"].PressKey(KeyCode.Space);
		play.Wait(0.2f);
		Assert.Equal("Alice used Item Shield", play.Draw("Alice", "messageBoardGUIStyle").Text);
		foreach (string peer in Both)
		{
			Assert.Null(RedItems(play, peer)[0]);
			Assert.Equal(MatchLevel.TurretItemID, RedItems(play, peer)[1].itemID);
		}

		ClickImage(play, "Alice", "missileItemIcon");
		Assert.Equal(MatchLevel.MissileItemID, RedItems(play, "Bob")[0].itemID);
		NetworkPlayerScript alice = PlayerOf(play, "Alice", "Alice");
		// While chatting, the Alpha1 hotkey leaves slot 0 filled, but clicking its icon still
		// empties it on both peers.
		play["Alice"].Run(() => alice.OnUsingChat());
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.2f);
		Assert.NotNull(RedItems(play, "Alice")[0]);
		ClickImage(play, "Alice", "missileItemIcon");
		Assert.Null(RedItems(play, "Alice")[0]);
		Assert.Null(RedItems(play, "Bob")[0]);

		play["Alice"].Run(() => alice.OnNotUsingChat());
		// Closing the debug panel with chat off hides and locks the cursor again.
		debug.showDEBUGUI = false;
		play.Wait(0.1f);
		Assert.True(play["Alice"].Run(() => !Screen.showCursor && Screen.lockCursor));
	}

	/// <summary>
	/// Creates a child object under parent with an item component of type T and sets its id and
	/// weight.
	/// </summary>
	static T NewItem<T>(Transform parent, int id, float weight) where T : Item
	{
		GameObject go = new GameObject("Item" + id);
		go.transform.parent = parent;
		T item = go.AddComponent<T>();
		item.itemID = id;
		item.weightedProbability = weight;
		return item;
	}

	[Fact]
	public void ItemListDrawsByWeightWithinTheModesPoolAndNothingFromAnEmptyOne()
	{
		Play play = new Play("Alice");
		StaticItemList list = null, zeros = null;
		play["Alice"].Run(() =>
		{
			// Each holder stays inactive until itemListParent is set, so the list's Unity start-up
			// callbacks, which run on activation, see the items.
			GameObject holder = new GameObject("Lists");
			holder.active = false;
			Transform items = new GameObject("Items").transform;
			items.parent = holder.transform;
			NewItem<FPSItem_DamageBoost>(items, 1, 1);
			NewItem<RacerItem_Missile>(items, 2, 5);
			NewItem<FPSItem_DamageBoost>(items, 3, 3);
			NewItem<FPSItem_DamageBoost>(items, 4, 0);
			list = holder.AddComponent<StaticItemList>();
			list.itemListParent = items;
			GameObject zeroHolder = new GameObject("ZeroList");
			zeroHolder.active = false;
			Transform zeroItems = new GameObject("ZeroItems").transform;
			zeroItems.parent = zeroHolder.transform;
			NewItem<RacerItem_Missile>(zeroItems, 5, 0);
			NewItem<RacerItem_Missile>(zeroItems, 6, 0);
			zeros = zeroHolder.AddComponent<StaticItemList>();
			zeros.itemListParent = zeroItems;
			holder.active = true;
			zeroHolder.active = true;
		});
		play.Wait(0.02f);

		// Seven counters cover item ids 0 to 6; in the FPS pool weights 1, 3 and 0 make id 1 about
		// 100 of 400 draws, id 3 the rest and id 4 never.
		int[] drawn = new int[7];
		for (int i = 0; i < 400; i++)
		{
			drawn[list.GetRandomItem(GameMode.FPS).itemID]++;
		}
		Assert.InRange(drawn[1], 70, 130);
		Assert.Equal(400, drawn[1] + drawn[3]);
		Assert.Null(list.GetRandomItem(GameMode.Puzzle));
		Assert.Equal(2, list.GetRandomItem(GameMode.Racer).itemID);
		// A pool weighing nothing rolls 0, which lies on its first item's span.
		Assert.Equal(5, zeros.GetRandomItem(GameMode.Racer).itemID);
	}

	[Fact]
	public void AFullInventoryReplacesItsOldestSlotTheFirstOnATieAndPeersRefuseABadSlot()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		Network_ItemManager items = play.Find<Network_ItemManager>("Alice");
		NetworkPlayerNode alice = items.AssociatedPlayer();
		// Ten missiles fill the red inventory; the turret then returns false, yet the checks below
		// find it in slot 0, and the next item replaces slot 1, leaving slot 2 a missile.
		Assert.True(play["Alice"].Run(() => Enumerable.Range(0, 10).All(i => items.AddItem(Team.Red, MatchLevel.MissileItemID, false, alice))));
		play.Wait(0.1f);
		Assert.False(play["Alice"].Run(() => items.AddItem(Team.Red, MatchLevel.TurretItemID, false, alice)));
		play.Wait(0.1f);
		play["Alice"].Run(() => items.AddItem(Team.Red, MatchLevel.DamageBoostItemID, false, alice));
		play.Wait(0.1f);
		foreach (string peer in Both)
		{
			ItemInstance[] red = RedItems(play, peer);
			Assert.Equal(MatchLevel.TurretItemID, red[0].itemID);
			Assert.Equal(MatchLevel.DamageBoostItemID, red[1].itemID);
			Assert.Equal(MatchLevel.MissileItemID, red[2].itemID);
			Assert.Null(play.Find<Network_ItemManager>(peer).blueTeamItems[0]);
		}
		Assert.Equal("Alice collected Item Damage Boost", play.Draw("Alice", "messageBoardGUIStyle").Text);
		Assert.Null(play.Draw("Bob", "messageBoardGUIStyle"));

		// Slot 10 is past the ten slots, so Bob logs an error and his blue inventory stays empty.
		play["Alice"].Run(() => items.networkView.RPC("RPCAddItem", RPCMode.Others, false, MatchLevel.TurretItemID, 10, false, 0f, alice.networkPlayer));
		play.Wait(0.1f);
		Assert.Contains("[Bob] error: Attempted to add itemID " + MatchLevel.TurretItemID + " at invalid inventory index 10", play.Log);
		Assert.All(play.Find<Network_ItemManager>("Bob").blueTeamItems, Assert.Null);
	}

	/// <summary>Alice, a blue hacker, logs in to node 1 and raises its turret with the item.</summary>
	static void RaiseTurret(Play play)
	{
		play["Alice"].Click(633, 375);
		play.Wait(0.5f);
		play.AddItem("Alice", MatchLevel.TurretItemID);
		play.Wait(0.1f);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.2f);
	}

	[Fact]
	public void TheTurretShootsTheNearestRivalPassingNearerTeammates()
	{
		Play play = new Play("Alice", "Bob", "Carol", "Dave");
		play.Lobby("Blue Puzzle", "Red FPS", "Blue FPS", "Red FPS");
		RaiseTurret(play);
		// From the turret at (6, 0, 50), teammate Carol is 6 away, rival Dave 15 and rival Bob 25;
		// only Dave is hit.
		Put(play, "Bob", new Vector3(6, 0, 75));
		Put(play, "Carol", new Vector3(6, 0, 44));
		Put(play, "Dave", new Vector3(-9, 0, 50));
		Assert.True(WaitFor(play, () => Health(play, "Alice", "Dave") < 100, 6));
		Assert.Equal(100, Health(play, "Alice", "Bob"));
		Assert.Equal(100, Health(play, "Alice", "Carol"));
	}

	[Fact]
	public void TurretStatsFollowTheHackersLevelUpgradesActOnTheServerAndLocksArePerTeam()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Blue Puzzle", "Red FPS");
		RaiseTurret(play);
		NetworkPuzzlePlayerScript hacker = (NetworkPuzzlePlayerScript)PlayerOf(play, "Alice", "Alice");
		// A level-up of 2 sets ranges 34 and 44, turn speed 3, 140 health and 7 damage a shot on
		// every peer; a second turret item raises health to 210 and the damage multiplier to 1.5.
		play["Alice"].Run(() => hacker.ApplyLevelUpItem(2));
		play.Wait(0.2f);
		foreach (string peer in Both)
		{
			Network_SentryGunAI turret = play.Find<Network_SentryGunAI>(peer);
			Assert.Equal(new[] { 34f, 44f, 3f }, new[] { turret.attackRange, turret.targettingRange, turret.rotationSpeed });
			Assert.Equal(140, turret.hp.maxHealth);
		}
		Network_TurretGun gun = play.Find<Network_TurretGun>("Alice");
		Assert.Equal(7f, gun.GetDamagePerShot());

		play.AddItem("Alice", MatchLevel.TurretItemID);
		play.Wait(0.1f);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.2f);
		Assert.Equal(210, play.Find<Network_SentryGunAI>("Bob").hp.maxHealth);
		Assert.Equal(1.5f, gun.GetDamageMultiplier());

		// Alice is the server; unlocking Red and locking Blue there leaves the client inactive
		// until SetActiveIfUnlocked is called for the unlocked Red team.
		Network_SentryGunAI server = play.Find<Network_SentryGunAI>("Alice");
		play["Alice"].Run(() => server.UnlockAndActivateForTeam(Team.Red));
		play["Alice"].Run(() => server.LockAndDeactivateForTeam(Team.Blue));
		play["Alice"].Run(() => server.SetActiveIfUnlocked(Team.Blue));
		play.Wait(0.1f);
		Network_SentryGunAI client = play.Find<Network_SentryGunAI>("Bob");
		Assert.False(client.IsActive());
		Assert.True(client.IsUnlockedForTeam(Team.Red));
		Assert.False(client.IsUnlockedForTeam(Team.Blue));
		play["Alice"].Run(() => server.SetActiveIfUnlocked(Team.Red));
		play.Wait(0.1f);
		Assert.True(client.IsActive());
	}
}
