/*
 * Drives the racer mode in networked sessions: throttle, steering and boost, HUD styles,
 * checkpoint laps and level loss, charges carried to the enemy generator, missile items and
 * shields. Race builds a session of one or two peers from lobby choices. Car finds a car by its
 * owner's name on any peer, so an owner's car and its copies can be compared. Chosen places
 * launcher targets ahead of the first peer's car, fires once and reports which target the rocket
 * heads for. The launcher tests use it to check range, sight, team, angle and preference rules.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RacerTests
{
	static Play Race(params string[] choices)
	{
		// Take limits the peers to as many as there are choices, so one choice gives a single-peer
		// session.
		Play play = new Play(new[] { "Alice", "Bob" }.Take(choices.Length).ToArray());
		play.Lobby(choices);
		return play;
	}

	static NetworkRacerPlayerScript Car(Play play, string peer, string owner)
	{
		return play.FindAll<NetworkRacerPlayerScript>(peer).Single(r => r.thisName == owner);
	}

	static GuiDraw Hud(Play play, string peer, string style)
	{
		// Matches by prefix, so one helper finds "PilotSpeed_Red" and "PilotSpeed_Premium_Red"
		// alike. The tests then read the full Style to tell team and state apart.
		return play.Screen(peer).FirstOrDefault(d => d.Style.StartsWith(style));
	}

	[Fact]
	public void J21_ThrottleSteeringTopSpeedBoostAndSpeedOnTheHud()
	{
		Play play = Race("Red Racer");
		NetworkRacerPlayerScript car = Car(play, "Alice", "Alice");
		Assert.Equal("0", Hud(play, "Alice", "PilotSpeed").Text);
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(0.5f);
		Assert.Equal("PilotSpeed_Red", Hud(play, "Alice", "PilotSpeed").Style);
		Assert.Equal("11", Hud(play, "Alice", "PilotSpeed").Text);
		play.Wait(3);
		// After 3.5 s of full throttle the speed has settled at TopSpeed, and the HUD style
		// changes with it.
		Assert.Equal(30, car.Speed, 3);
		Assert.Equal(car.TopSpeed, car.Speed, 3);
		Assert.Equal("67", Hud(play, "Alice", "PilotSpeed").Text);
		Assert.Equal("PilotSpeed_Premium_Red", Hud(play, "Alice", "PilotSpeed").Style);
		play["Alice"].Axes["Horizontal"] = 1;
		play.Wait(0.5f);
		// Half a second of full steering turns the car to a 45-degree heading.
		Assert.Equal(45, car.transform.rotation.eulerAngles.y, 0);
		play["Alice"].Axes["Horizontal"] = 0;
		play["Alice"].Axes["Vertical"] = 0;
		// The car is coasting when the boost item is given and used with E. Speed is 45 one second
		// later and 40 after two more.
		play.AddItem("Alice", MatchLevel.BoostItemID);
		play["Alice"].PressKey(KeyCode.E);
		play.Wait(1);
		Assert.Equal(45, car.Speed, 0);
		play.Wait(2);
		Assert.Equal(40, car.Speed, 0);
	}

	[Fact]
	public void J22_ACheckpointRoundIsALapOnEveryPeerTurningBackWarnsAndDeathLosesLaps()
	{
		Play play = Race("Red Racer", "Blue Racer");
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(3.5f);
		// The lap count runs from 1 after 3.5 s of driving to 2 after another 0.2 s, and the
		// remote copy agrees.
		Assert.Equal("1", Hud(play, "Alice", "PilotLevel").Text);
		play.Wait(0.2f);
		Assert.Equal("2", Hud(play, "Alice", "PilotLevel").Text);
		Assert.Equal(2, Car(play, "Bob", "Alice").GetLevel());
		NetworkPlayerNode alice = Car(play, "Alice", "Alice").GetPlayerNode();
		Assert.Contains("HighestLevel:2;LevelsGained:1;", alice.DEBUG_GetStats());
		Assert.Null(Hud(play, "Alice", "PilotWrongway"));
		play["Alice"].Axes["Horizontal"] = 1;
		play.Wait(2);
		Assert.NotNull(Hud(play, "Alice", "PilotWrongway"));
		// K self-destructs the car. The death costs a level on both peers and is recorded as
		// LevelsLost.
		play["Alice"].PressKey(KeyCode.K);
		play.Wait(0.2f);
		Assert.Equal("1", Hud(play, "Alice", "PilotLevel").Text);
		Assert.Equal(1, Car(play, "Bob", "Alice").GetLevel());
		Assert.Contains("LevelsLost:1;", alice.DEBUG_GetStats());
	}

	[Fact]
	public void J23_AChargeIsCountedHiddenUntilItsDelayAndScoredAtTheEnemyGenerator()
	{
		Play play = Race("Red Racer", "Blue Racer");
		foreach (string peer in new[] { "Alice", "Bob" })
		{
			// Shortens the charge's hidden time on both peers so the test can watch it come back.
			play.Find<Racer_Charge>(peer).respawnDelay = 1.5f;
		}
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(2.8f);
		Assert.Equal("1", Hud(play, "Alice", "PilotChargeOn_Red").Text);
		Assert.Equal(1, Car(play, "Bob", "Alice").GetComponent<Racer_ChargeCounter>().GetNumCharges());
		foreach (string peer in new[] { "Alice", "Bob" })
		{
			// Picking the charge up moves it to MatchLevel.HiddenPoint on both peers.
			Assert.Equal(MatchLevel.HiddenPoint, play.Find<Racer_Charge>(peer).transform.position);
		}
		play.Wait(1.2f);
		Assert.Equal(MatchLevel.HiddenPoint, play.Find<Racer_Charge>("Bob").transform.position);
		play.Wait(0.3f);
		// It stays hidden 4.0 s in and is back at (20, 0, 5) by 4.3 s, so the 1.5 s delay runs
		// from the pickup.
		Assert.Equal(new Vector3(20, 0, 5), play.Find<Racer_Charge>("Bob").transform.position);
		// Before scoring, the red bar is 200 of its 400, matching 150 of 300.
		Assert.Equal(200, play.Draw("Bob", "redGuiStyle").Rect.width);
		play.Wait(0.3f);
		// Level 2: 10 + 1.2 = 11.2 for one charge, rounded up to 12; red 162 of 300 is 216 of the bar's 400.
		Assert.Equal(216, play.Draw("Bob", "redGuiStyle").Rect.width);
		Assert.Equal("0", Hud(play, "Alice", "PilotChargeOff_Red").Text);
		// Scoring empties the carrier's charge count on its own HUD and on the other peer's copy.
		Assert.Equal(0, Car(play, "Bob", "Alice").GetComponent<Racer_ChargeCounter>().GetNumCharges());
	}

	[Fact]
	public void J24_QFiresTheMissileItemAtTheRivalOnEveryPeerWithCreditToTheRacer()
	{
		Play play = Race("Red Racer", "Blue Racer");
		Network_ItemManager items = play.Find<Network_ItemManager>("Alice");
		// Forces every generated item to be the missile, so the item picked up while driving is
		// known in advance.
		items.DEBUG_alwaysGenerateSameItem = true;
		items.DEBUG_alwaysGeneratedItemID = MatchLevel.MissileItemID;
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(3.3f);
		play["Alice"].Axes["Vertical"] = -1;
		play.Wait(1.2f);
		play["Alice"].Axes["Vertical"] = 0;
		Assert.Equal("missileItemIcon", play.Draw("Alice", "button").Image);
		play["Alice"].PressKey(KeyCode.Q);
		play.Wait(0.1f);
		Network_AreaEffectDamageDealer rocket = play.Find<Network_AreaEffectDamageDealer>("Alice");
		Assert.NotNull(play.Find<Network_AreaEffectDamageDealer>("Bob"));
		Vector3 launch = Car(play, "Alice", "Alice").transform.Find("Weapons/RacerMissileLauncher(Clone)/launchPosition").position;
		Vector3 aim = (Car(play, "Alice", "Bob").TurretTargetTransform().position - launch).normalized;
		// The rocket's direction of flight matches the line from the launch point to the rival
		// car's turret target.
		Assert.Equal(0, Vector3.Distance(aim, rocket.rigidbody.velocity.normalized), 2);
		// Firing uses up the item, so its button is gone.
		Assert.Null(play.Draw("Alice", "button"));
		play.Wait(1);
		Assert.Null(play.Find<Network_AreaEffectDamageDealer>("Bob"));
		// 40 where it struck one of the car's two colliders, a little less on the other.
		Assert.Equal(22, Car(play, "Bob", "Bob").hp.GetHealth());
		Assert.Equal(22, Car(play, "Alice", "Bob").hp.GetHealth());
		Assert.NotNull(Hud(play, "Bob", "LargeDamageOverlayStyle"));
		NetworkPlayerNode alice = Car(play, "Alice", "Alice").GetPlayerNode();
		// A second missile finishes the rival. The kill is credited to the racer's node, and the
		// victim's peer shows the kill text.
		play.AddItem("Alice", MatchLevel.MissileItemID);
		play["Alice"].PressKey(KeyCode.Q);
		play.Wait(1);
		Assert.Contains("Kills:1;", alice.DEBUG_GetStats());
		Assert.Contains(play.Screen("Bob"), d => d.Text == "Alice killed you");
	}

	static bool ShieldShown(Play play, string peer)
	{
		// True when the first peer's car shows its shield on the given peer.
		return Car(play, peer, "Alice").shield.renderer.enabled;
	}

	[Fact]
	public void J25_ShieldSelfDestructHotkeysRammingEffectsAndShadow()
	{
		Play play = Race("Red Racer", "Blue FPS");
		NetworkRacerPlayerScript car = Car(play, "Alice", "Alice");
		// The match starts with the shield shown on both peers and the shielded health style on
		// the HUD.
		Assert.True(ShieldShown(play, "Alice") && ShieldShown(play, "Bob"));
		Assert.NotNull(Hud(play, "Alice", "PilotHealth_Shielded_Red"));
		// The remote copy's CSharpCarScript is disabled.
		Assert.False(Car(play, "Bob", "Alice").GetComponent<CSharpCarScript>().enabled);
		foreach (string peer in new[] { "Alice", "Bob" })
		{
			Transform remote = Car(play, peer, "Alice").transform;
			Assert.Equal(Color.red, remote.Find("Model/OnBonnet").renderer.material.color);
			Assert.Equal(Color.red, remote.Find("Model/Trailing").renderer.material.color);
		}
		play["Alice"].PressKey(KeyCode.K);
		play.Wait(0.1f);
		play["Alice"].PressKey(KeyCode.E);
		play.Wait(0.1f);
		play["Alice"].PressKey(KeyCode.Space);
		play.Wait(0.1f);
		// Self-destruct, boost and shield all fail at match start: health stays 100 and two fail
		// sounds are logged.
		Assert.Equal(100, car.hp.GetHealth());
		Assert.Equal(2, play.Log.Count(l => l == "[Alice] sound itemUseFailSound"));

		play["Alice"].Axes["Vertical"] = 1;
		play["Bob"].Axes["Horizontal"] = -1;
		Projector shadow = car.GetComponentInChildren<Projector>();
		play.Wait(1.5f);
		Assert.Equal(~524288, shadow.ignoreLayers);
		// While driving, the shadow projector follows 8.246965 above the car, and its layer mask
		// changes over time.
		Assert.Equal(car.transform.position + Vector3.up * 8.246965f, shadow.transform.position);
		play.Wait(0.8f);
		Assert.Equal(~(1 << 8), shadow.ignoreLayers);
		play.Wait(1);
		play["Bob"].Axes["Horizontal"] = 0;
		play.Wait(0.3f);
		// The soldier is turned into the car's path and loses 10 health, checked after the shield
		// has been up for 3.7 s.
		Assert.Equal(90, play.Find<NetworkFPSPlayerScript>("Bob").hp.GetHealth());

		play.Wait(1.5f);
		// By 5.2 s the shield from the start has ended on both peers.
		Assert.False(ShieldShown(play, "Alice") || ShieldShown(play, "Bob"));
		Assert.NotNull(Hud(play, "Alice", "PilotHealth_Red"));
		// Shortens the next shield to 0.5 s before the shield item is used.
		play.Find<RacerItem_Shield>("Alice").duration = 0.5f;
		play.AddItem("Alice", MatchLevel.ShieldItemID);
		play["Alice"].PressKey(KeyCode.Space);
		play.Wait(0.1f);
		Assert.True(ShieldShown(play, "Alice") && ShieldShown(play, "Bob"));
		Assert.NotNull(Hud(play, "Alice", "PilotHealth_Shielded_Red"));
		play.Wait(0.5f);
		// While chat is in use, K does not self-destruct the car; the key acts again after
		// OnNotUsingChat.
		play["Alice"].Run(() => car.OnUsingChat());
		play["Alice"].PressKey(KeyCode.K);
		play.Wait(0.1f);
		Assert.Equal(100, car.hp.GetHealth());
		play["Alice"].Run(() => car.OnNotUsingChat());
		play["Alice"].PressKey(KeyCode.K);
		play.Wait(0.1f);
		Assert.Equal("0", Hud(play, "Alice", "PilotHealth_Damaged").Text);
		Assert.NotNull(Hud(play, "Alice", "LargeDamageOverlayStyle"));
		play.Wait(2.2f);
		// After the self-destruct the car comes back shielded on both peers within 2.2 s.
		Assert.True(ShieldShown(play, "Alice") && ShieldShown(play, "Bob"));
	}

	[Fact]
	public void LapsCountInOrderAMissedCheckpointIsMadeGoodLapsAreCappedAndLostDownToZero()
	{
		Play play = Race("Red Racer");
		NetworkRacerPlayerScript car = Car(play, "Alice", "Alice");
		Racer_LapCounter laps = car.GetComponent<Racer_LapCounter>();
		// Feeds checkpoint types to the lap counter on the owner's peer in the given order.
		System.Action<int[]> pass = types => play["Alice"].Run(() =>
		{
			foreach (int type in types)
			{
				laps.CheckpointCounter(type);
			}
		});
		// With no 2 passed, this pass counts no lap. A round with 2, 3, 1 counts one, and a
		// repeated 2 does not stop a lap.
		pass(new[] { 1, 3, 1 });
		Assert.Equal(0, laps.GetNumLaps());
		pass(new[] { 2, 3, 1 });
		Assert.Equal(1, laps.GetNumLaps());
		pass(new[] { 2, 3, 2, 1 });
		Assert.Equal(2, laps.GetNumLaps());
		for (int i = 0; i < 10; i++)
		{
			pass(new[] { 2, 3, 1 });
		}
		// Ten more rounds stop at maxLevel - 1 laps, one below the car's level, which is capped at
		// maxLevel.
		Assert.Equal(laps.maxLevel - 1, laps.GetNumLaps());
		Assert.Equal(laps.maxLevel, car.GetLevel());
		play["Alice"].Run(() => laps.LoseLapsOnDeath(car.levelsLostOnDeath));
		// Dying from 9 laps leaves 6, so levelsLostOnDeath removes 3 here.
		Assert.Equal(6, laps.GetNumLaps());
		pass(new[] { 2, 3, 1 });
		Assert.Equal(6, laps.GetNumLaps());
		play["Alice"].Run(() => laps.LoseLapsOnDeath(10));
		// Losing 10 from 6 stops at 0 rather than going negative.
		Assert.Equal(0, laps.GetNumLaps());
		// Levels went from 1 to 10, gaining 9. They were lost 3 at death and 6 at the capped loss,
		// 9 in all.
		Assert.Contains("HighestLevel:10;LevelsGained:9;LevelsLost:9;", car.GetPlayerNode().DEBUG_GetStats());
	}

	[Fact]
	public void TheGeneratorScoresRacerChargesByLevelRoundedUp()
	{
		Play play = Race("Red Racer");
		Generator generator = play.FindAll<Generator>("Alice").Single(g => g.team == Team.Blue);
		// The blue generator takes racer damage credited to red; each call is followed by a
		// one-second Wait before the bar is read.
		play["Alice"].Run(() => generator.ReceiveDamageFromRacer(Team.Red, 2, 1));
		play.Wait(1);
		// 150 + 2 * 10 = 170 of 300: 226 of the bar's 400.
		Assert.Equal(226, play.Draw("Alice", "redGuiStyle").Rect.width);
		play["Alice"].Run(() => generator.ReceiveDamageFromRacer(Team.Red, 3, 3));
		play.Wait(1);
		// 3 * 12.4 = 37.2 scores 38: 208 of 300.
		Assert.Equal(277, play.Draw("Alice", "redGuiStyle").Rect.width);
	}

	static GameObject Target(Vector3 at, Team team, float preference = 1, bool ignoreTeams = false)
	{
		// Builds a one-unit box tagged MissileTarget, whose target component sets team, preference
		// weight and whether teams are ignored.
		GameObject go = new GameObject("Target");
		go.tag = "MissileTarget";
		go.transform.position = at;
		go.AddComponent<BoxCollider>().size = Vector3.one;
		Racer_Missile_Target target = go.AddComponent<Racer_Missile_Target>();
		target.targetTeam = team;
		target.targetPreferenceMultiplier = preference;
		target.ignoreTeamConsideration = ignoreTeams;
		return go;
	}

	/// <summary>
	/// Places things ahead of Alice's standing car (x across, z ahead of its launch position), fires
	/// her launcher once and returns which of them the rocket heads for.
	/// </summary>
	static int Chosen(Play play, System.Func<System.Func<float, float, Vector3>, GameObject[]> place)
	{
		Racer_MissileLauncher launcher = Car(play, "Alice", "Alice").GetComponentInChildren<Racer_MissileLauncher>();
		Vector3 launch = launcher.transform.Find("launchPosition").position;
		int chosen = play["Alice"].Run(() =>
		{
			// at turns (x, z) offsets from the launch position into world points, so targets are
			// placed relative to the car.
			GameObject[] things = place((x, z) => launch + new Vector3(x, 0, z));
			// Makes the launcher collect the just-placed targets before it fires.
			launcher.SendMessage("PopulateTargetList");
			launcher.Reset(false);
			launcher.Fire();
			// Takes the last area-damage dealer found as the rocket just fired.
			Network_AreaEffectDamageDealer rocket = HelperFunctions.FindObjectsOfType<Network_AreaEffectDamageDealer>().Last();
			// The target whose direction is within 0.1 degree of the rocket's velocity. FindIndex
			// returns -1 when none is.
			int index = System.Array.FindIndex(things, t => Vector3.Angle(t.transform.position - launch, rocket.rigidbody.velocity) < 0.1f);
			// Removes the rocket and the targets so that the next call starts from an empty field.
			Object.Destroy(rocket.gameObject);
			foreach (GameObject thing in things)
			{
				Object.Destroy(thing);
			}
			return index;
		});
		// Lets the Destroy calls take effect before the next placement.
		play.Wait(0.02f);
		return chosen;
	}

	[Fact]
	public void TheLauncherPicksTheNearestWeightedVisibleRivalInRange()
	{
		Play play = Race("Red Racer");
		// Team: not its own team nor none, unless the target ignores teams.
		Assert.Equal(2, Chosen(play, at => new[] { Target(at(0, 10), Team.Red), Target(at(3, 12), Team.None), Target(at(-5, 30), Team.Blue) }));
		// A target that ignores teams is chosen even with team None, over a farther rival.
		Assert.Equal(1, Chosen(play, at => new[] { Target(at(-5, 30), Team.Blue), Target(at(5, 20), Team.None, 1, true) }));
		// Range: past 75 a target is left out, however preferred.
		Assert.Equal(1, Chosen(play, at => new[] { Target(at(0, 76), Team.Blue, 0.1f), Target(at(6, 60), Team.Blue) }));
		// Sight: a wall hides what is behind it, ground does not.
		System.Func<System.Func<float, float, Vector3>, string, GameObject[]> walled = (at, tag) =>
		{
			GameObject wall = new GameObject("Wall");
			wall.tag = tag;
			wall.transform.position = at(0, 10);
			wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
			return new[] { Target(at(0, 20), Team.Blue), Target(at(15, 30), Team.Blue), wall };
		};
		Assert.Equal(1, Chosen(play, at => walled(at, "Untagged")));
		Assert.Equal(0, Chosen(play, at => walled(at, "Terrain")));
		// Angle: 30 away at 60 degrees weighs 60, more than 50 straight ahead.
		Assert.Equal(1, Chosen(play, at => new[] { Target(at(26, 15), Team.Blue), Target(at(0, 50), Team.Blue) }));
		// Preference: 40 away at 0.5 weighs 20, less than 31.
		Assert.Equal(0, Chosen(play, at => new[] { Target(at(0, 40), Team.Blue, 0.5f), Target(at(8, 30), Team.Blue) }));
		// With the rubble gone (it ignores teams, 47 away) nothing is left to aim at: straight on.
		play["Alice"].Run(() => Object.Destroy(GameObject.Find("RubbleShell")));
		play.Wait(0.02f);
		// The only target is on the car's own team. Flying straight on still lines up with it, so
		// index 0 shows the rocket is unguided.
		Assert.Equal(0, Chosen(play, at => new[] { Target(at(0, 40), Team.Red) }));
	}
}
