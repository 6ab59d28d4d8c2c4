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
}
