using System.Linq;
using UnityEngine;
using Xunit;

public class TurretItemTests
{
	static readonly string[] Both = { "Alice", "Bob" };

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

	static bool WaitFor(Play play, System.Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f)
		{
			play.Wait(0.1f);
		}
		return done();
	}

	static void AddItem(Play play, string peer, Team team, int itemID)
	{
		Network_ItemManager items = play.Find<Network_ItemManager>(peer);
		play[peer].Run(() => items.AddItem(team, itemID, false, items.AssociatedPlayer()));
	}

	[Fact]
	public void J33_TheTurretItemRaisesTheNodesTurretWhichShootsARivalAndIsKilledByHim()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Blue Puzzle", "Red FPS");
		play["Alice"].Click(633, 375);
		play.Wait(1);
		foreach (string peer in Both)
		{
			Network_SentryGunAI turret = play.Find<Network_SentryGunAI>(peer);
			Assert.False(turret.IsActive());
			Assert.Equal(MatchLevel.HiddenPoint, turret.transform.position);
		}

		AddItem(play, "Alice", Team.Blue, MatchLevel.TurretItemID);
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

		Put(play, "Bob", new Vector3(6, 0, 25));
		Assert.True(WaitFor(play, () => Health(play, "Bob", "Bob") < 100, 6));
		play.Wait(0.1f);
		Assert.Equal(Health(play, "Bob", "Bob"), Health(play, "Alice", "Bob"));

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
		play.Lobby("Red Racer", "Blue FPS");
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(3.4f);
		play["Alice"].Axes["Vertical"] = 0;
		foreach (string peer in Both)
		{
			Assert.Equal(MatchLevel.MissileItemID, RedItems(play, peer)[0].itemID);
			Assert.True(RedItems(play, peer)[0].isPremium);
			Assert.Equal(MatchLevel.HiddenPoint, play.Find<RacerItemBox>(peer).transform.position);
		}
		Assert.NotNull(play.Screen("Alice").FirstOrDefault(d => d.Image == "missileItemIconPremium"));
		Assert.Equal("Alice collected Item Missile", play.Draw("Alice", "messageBoardGUIStyle").Text);
		Assert.Null(play.Draw("Bob", "messageBoardGUIStyle"));

		Network_DEBUGItemFunctions debug = play.Find<Network_DEBUGItemFunctions>("Alice");
		debug.showDEBUGUI = true;
		play.Wait(0.1f);
		Assert.True(play["Alice"].Run(() => Screen.showCursor && !Screen.lockCursor));
		ClickImage(play, "Alice", "turretItemIcon");
		Assert.NotNull(play.Screen("Alice").FirstOrDefault(d => d.Image == "turretItemIconGray"));
		play["Alice"].PressKey(KeyCode.Keypad2);
		play.Wait(0.2f);
		Assert.Contains("[Alice] sound itemUseFailSound", play.Log);
		play["Alice"].PressKey(KeyCode.Q);
		play.Wait(0.2f);
		Assert.Contains("[Alice] sound missileFireSound", play.Log);
		foreach (string peer in Both)
		{
			Assert.Null(RedItems(play, peer)[0]);
			Assert.Equal(MatchLevel.TurretItemID, RedItems(play, peer)[1].itemID);
		}

		ClickImage(play, "Alice", "missileItemIcon");
		Assert.Equal(MatchLevel.MissileItemID, RedItems(play, "Bob")[0].itemID);
		NetworkPlayerScript alice = PlayerOf(play, "Alice", "Alice");
		play["Alice"].Run(() => alice.OnUsingChat());
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.2f);
		Assert.NotNull(RedItems(play, "Alice")[0]);
		ClickImage(play, "Alice", "missileItemIcon");
		Assert.Null(RedItems(play, "Alice")[0]);
		Assert.Null(RedItems(play, "Bob")[0]);

		play["Alice"].Run(() => alice.OnNotUsingChat());
		debug.showDEBUGUI = false;
		play.Wait(0.1f);
		Assert.True(play["Alice"].Run(() => !Screen.showCursor && Screen.lockCursor));
	}
}
