/*
 * Drives the networked player code through a multi-peer Play session. Each test names its peers,
 * picks each peer's team and mode with Lobby, and then acts on one peer through input axes, key
 * presses or calls made inside Run. It then advances time with Wait and asserts on every peer's
 * objects, screen draws and log. Each peer holds its own world with its own player and copies of
 * the others. Most checks therefore compare an owner's object with its copy elsewhere, after a
 * short Wait gives the change time to arrive. The helpers find a peer's own player or a remote
 * copy, a renderer under a child path, or a drawn text, and poll a condition until a time limit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	/// <summary>
	/// Single fails the test unless exactly one player matches the localPlayer flag. Asking for a
	/// remote copy (local false) therefore only works in two-peer sessions; Named covers sessions
	/// with more peers.
	/// </summary>
	static NetworkPlayerScript Player(Play play, string peer, bool local)
	{
		return play.FindAll<NetworkPlayerScript>(peer).Single(p => p.localPlayer == local);
	}

	/// <summary>
	/// The path may hold slashes, as in "Model/Body". Transform.Find returns null for a path that
	/// does not exist, so a wrong path fails here with an exception rather than at an assert.
	/// </summary>
	static Renderer Look(Component c, string path)
	{
		return c.transform.Find(path).GetComponent<Renderer>();
	}

	[Fact]
	public void J8_RemotePlayersShowTheirNamePlatesInTeamColourFacingTheLocalCamera()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue Racer");
		NetworkPlayerScript alice = Player(play, "Alice", true);
		// On the first peer the only non-local player is the second peer's, so this is that
		// player's remote copy, not its owner.
		NetworkPlayerScript bob = Player(play, "Alice", false);
		Assert.IsType<NetworkRacerPlayerScript>(bob);
		Assert.Equal("Bob", bob.thisName);
		Transform plate = bob.transform.Find("NamePlate");
		Assert.Equal("Bob", plate.Find("NamePlateTextMesh").GetComponent<TextMesh>().text);
		Assert.Equal(Color.blue, Look(plate, "NamePlateTextMesh").material.color);
		Vector3 toCamera = (alice.GetCameraTransform().position - plate.position).normalized;
		// Both vectors are unit length, so a dot product above 0.99 means the plate's forward
		// points within about 8 degrees of the local camera.
		Assert.True(Vector3.Dot(toCamera, plate.forward) > 0.99f);
		Assert.False(alice.transform.Find("NamePlate").gameObject.active);
		Assert.Equal("redTex", Look(alice, "Model/Body").material.mainTexture.name);
		Assert.Equal("blueTex", Look(bob, "Model/Body").material.mainTexture.name);
		// The same check from the other side: the second peer's remote copy carries the first
		// peer's name.
		Assert.Equal("Alice", Player(play, "Bob", false).thisName);
	}

	/// <summary>
	/// Calls Wait(0.1f) until done returns true or the time limit runs out, so a limit of 8 allows
	/// about 80 steps. The final assert checks the condition once more, so running out of time
	/// fails the test.
	/// </summary>
	static void WaitUntil(Play play, System.Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f)
		{
			play.Wait(0.1f);
		}
		Assert.True(done());
	}

	static GuiDraw Text(Play play, string peer, string text)
	{
		// Returns null when nothing on that peer's screen shows the text, which lets Assert.Null
		// check that a message is absent.
		return play.Screen(peer).FirstOrDefault(d => d.Text == text);
	}

	static NetworkPlayerScript Named(Play play, string peer, string name)
	{
		// Finds a player by its synced name rather than by the local flag, so it still picks one
		// player when a peer holds several remote copies.
		return play.FindAll<NetworkPlayerScript>(peer).Single(p => p.thisName == name);
	}

	[Fact]
	public void J9_AKillTellsTheKillerTheVictimAndTheOthersAndCreditsTheKiller()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red FPS", "Blue FPS", "Red Puzzle");
		play["Alice"].Axes["Fire1"] = 1;
		// The shooter keeps Fire1 held until the victim's peer logs the kill, or until 8 seconds
		// pass.
		WaitUntil(play, () => play.Log.Contains("[Bob] Got Killed from Alice"), 8);
		play["Alice"].Axes["Fire1"] = 0;
		play.Wait(0.1f);
		Assert.NotNull(Text(play, "Alice", "You killed Bob"));
		Assert.NotNull(Text(play, "Bob", "Alice killed you"));
		Assert.Equal("Alice killed Bob", play.Draw("Carol", "messageBoardGUIStyle").Text);
		// The trailing semicolon in "Kills:1;" keeps the check from also matching a count such as
		// 10.
		Assert.Contains("Kills:1;", Player(play, "Alice", true).GetPlayerNode().DEBUG_GetStats());
		Assert.Contains("Deaths:1;", Player(play, "Bob", true).GetPlayerNode().DEBUG_GetStats());
		// Clearing the log means only a fresh kill line can end the next wait, not the line left
		// by the first kill.
		play.Log.Clear();
		play["Alice"].Axes["Fire1"] = 1;
		WaitUntil(play, () => play.Log.Contains("[Bob] Got Killed from Alice"), 15);
		play.Wait(0.1f);
		Assert.NotNull(Text(play, "Alice", "You killed Bob"));
		Assert.Contains("Deaths:2;", Player(play, "Bob", true).GetPlayerNode().DEBUG_GetStats());
	}

	[Fact]
	public void KillOfATeammateIsNotCountedAndAHackerIsBooted()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		// The first two peers share the red team and the third is blue, so one victim is a
		// teammate and the other a rival.
		play.Lobby("Red FPS", "Red FPS", "Blue Puzzle");
		foreach (string victim in new[] { "Bob", "Carol" })
		{
			NetworkPlayerScript script = Player(play, victim, true);
			// Named is needed here: with three peers, each victim's peer holds two remote copies,
			// which Player(..., false) would not tell apart.
			NetworkPlayerNode alice = Named(play, victim, "Alice").GetPlayerNode();
			// Each victim's own peer applies the lethal damage, credited to the shooter's node as
			// that peer knows it.
			play[victim].Run(() => script.hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(500, alice)));
		}
		play.Wait(0.2f);
		// Two victims were killed but only one kill is credited, and this count covers the
		// teammate case.
		Assert.Contains("Kills:1;", Player(play, "Alice", true).GetPlayerNode().DEBUG_GetStats());
		Assert.NotNull(Text(play, "Carol", "Alice booted you"));
	}

	[Fact]
	public void J10_MessagesReachSelfOthersOrAllMoveAndDisappearAfterTheirDurations()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkFlyUpText messages = play.Find<NetworkFlyUpText>("Alice");
		play["Alice"].Run(() =>
		{
			// Others mode sends the fly-up text to every peer but the sender, as the checks at 111
			// and 112 show.
			messages.RequestFlyUpText("up", Color.green, messages.flyUpTextStartLocation, messages.flyUpTextEndLocation, NetworkFlyUpText.FlyUpTextMode.Others);
			messages.RequestMessageBarText("bar", Color.white, NetworkFlyUpText.MessageType.ItemUseEvent, NetworkFlyUpText.FlyUpTextMode.Self);
			messages.RequestCenterMessageText("centre", Color.white, NetworkFlyUpText.MessageType.ItemUseEvent, NetworkFlyUpText.FlyUpTextMode.All);
			// The bool overload puts "own" on the calling peer's screen only.
			messages.RequestFlyUpText("own", Color.green, true);
		});
		play.Wait(0.5f);
		Assert.NotNull(Text(play, "Alice", "own"));
		Assert.Null(Text(play, "Bob", "own"));
		Assert.Null(Text(play, "Alice", "up"));
		// Records the fly-up text's vertical position. A later smaller y means it has moved up,
		// because GUI y grows downward.
		float y = Text(play, "Bob", "up").Rect.y;
		Assert.NotNull(Text(play, "Alice", "bar"));
		Assert.Null(Text(play, "Bob", "bar"));
		Assert.NotNull(Text(play, "Alice", "centre"));
		Assert.NotNull(Text(play, "Bob", "centre"));
		play.Wait(0.5f);
		Assert.True(Text(play, "Bob", "up").Rect.y < y);
		// Timeline from the requests: "up" is gone by 2.2 s and "centre" by 3.2 s. "bar" is still
		// showing at 3.2 s and gone by 5.2 s, so each message type has its own lifetime.
		play.Wait(1.2f);
		Assert.Null(Text(play, "Bob", "up"));
		Assert.NotNull(Text(play, "Bob", "centre"));
		play.Wait(1);
		Assert.Null(Text(play, "Bob", "centre"));
		Assert.NotNull(Text(play, "Alice", "bar"));
		play.Wait(2);
		Assert.Null(Text(play, "Alice", "bar"));
	}

	[Fact]
	public void J11_ShotsLowerACarsHealthOnEveryPeerItSmokesThenExplodesAndRespawns()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Blue FPS", "Red Racer");
		// Turns the shooter for 3.34 s to set its heading before Fire1 is held.
		play["Alice"].Axes["Horizontal"] = -1;
		play.Wait(3.34f);
		play["Alice"].Axes["Horizontal"] = 0;
		play["Alice"].Axes["Fire1"] = 1;
		// own is the car's health on its owner's peer; copy is the same car's health on the
		// shooter's peer.
		DamageReceiver own = Player(play, "Bob", true).hp;
		DamageReceiver copy = Player(play, "Alice", false).hp;
		WaitUntil(play, () => own.GetHealth() < 30, 6);
		play.Wait(0.1f);
		// After a 0.1 s Wait, both peers report the same health, and both show the smoke trail.
		Assert.Equal(own.GetHealth(), copy.GetHealth());
		Assert.True(own.transform.Find("RacerSmokeTrail").GetComponent<ParticleEmitter>().emit);
		Assert.True(copy.transform.Find("RacerSmokeTrail").GetComponent<ParticleEmitter>().emit);
		WaitUntil(play, () => play.Log.Contains("[Bob] sending OnDeathMessage to Racer(Clone)"), 3);
		play["Alice"].Axes["Fire1"] = 0;
		play.Wait(0.1f);
		// Each peer spawns its own death explosion.
		Assert.Single(play.FindAll<DeathExplosionScript>("Bob"));
		Assert.Single(play.FindAll<DeathExplosionScript>("Alice"));
		play.Wait(1);
		Assert.False(play.Find<DeathExplosionScript>("Bob").GetComponent<ParticleEmitter>().emit);
		play.Wait(2);
		// Within 3 s of the death the explosion has stopped emitting and been removed. Health is
		// back to 100 on both peers, and the car stands at its respawn position.
		Assert.Empty(play.FindAll<DeathExplosionScript>("Bob"));
		Assert.Equal(100, own.GetHealth());
		Assert.Equal(100, copy.GetHealth());
		Assert.Equal(new Vector3(20, 0, -30), own.transform.position);
	}

	[Fact]
	public void HealthRulesSelfDamageUpgradeInvincibilityClampingAndScaledChildren()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkPlayerScript alice = Player(play, "Alice", true);
		DamageReceiver hp = alice.hp;
		DamageReceiver copy = Player(play, "Bob", false).hp;
		DamageReceiverChild shell = play.Find<DamageReceiverChild>("Alice");
		play["Alice"].Run(() =>
		{
			// A 40-point hit credited to the player's own node leaves 90 health.
			hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(40, alice.GetPlayerNode()));
			Assert.Equal(90, hp.GetHealth());
			// With immuneToSelfDamage set, the same self-inflicted hit changes nothing.
			hp.immuneToSelfDamage = true;
			hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(40, alice.GetPlayerNode()));
			Assert.Equal(90, hp.GetHealth());
			hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(30, null));
			// A sourceless 30 lowers health from 90 to 60. The 1.5 upgrade then raises the maximum
			// from 100 to 150 and current health by the same 50: 60 + 50 = 110.
			hp.UpgradeHealth(1.5f);
			Assert.Equal(110, hp.GetHealth());
			hp.ApplyInvincibilityShield(1);
			hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(50, null));
			// Healing is capped at the 150 maximum, so 150 results whether or not the shielded
			// 50-point hit landed.
			hp.ApplyHealing(100);
			Assert.Equal(150, hp.GetHealth());
			shell.damageMultiplier = 1.5f;
			// Damage to the child is scaled by its damageMultiplier and charged to its
			// damageReceiverOwner, so the assert reads the owner's health, not the shell's.
			shell.ReceiveDamage(new DamageReceiverComponent.DamageInfo(10, null));
			Assert.Equal(35, shell.damageReceiverOwner.GetHealth());
		});
		play.Wait(0.1f);
		// After a Wait, the other peer's copy shows both the raised maximum and the current
		// health.
		Assert.Equal(150, copy.maxHealth);
		Assert.Equal(150, copy.GetHealth());
		play["Alice"].Run(() => hp.ApplyInvincibilityShield(1.5f));
		play.Wait(1);
		// One second into a 1.5 s shield, a 500-point hit leaves health at 150.
		play["Alice"].Run(() => hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(500, null)));
		Assert.Equal(150, hp.GetHealth());
		play.Wait(0.6f);
		// At 1.6 s the shield has expired, and health is clamped at 0 rather than going negative.
		play["Alice"].Run(() => hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(500, null)));
		Assert.Equal(0, hp.GetHealth());
	}

	[Fact]
	public void HPComponentHurtsAndHealsWithinZeroToMaxOnEveryPeer()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		Network_HPComponent crate = play.Find<Network_HPComponent>("Alice");
		Network_HPComponent copy = play.Find<Network_HPComponent>("Bob");
		play["Alice"].Run(() => crate.TakeDamage(30));
		play.Wait(0.1f);
		// The copy reads 20 after 30 damage, so the crate started at 50.
		Assert.Equal(20, copy.GetHealth());
		play["Alice"].Run(() => crate.TakeDamage(30));
		play.Wait(0.1f);
		// A second 30 would reach -10, but both peers clamp it to 0.
		Assert.Equal(0, crate.GetHealth());
		Assert.Equal(0, copy.GetHealth());
		play["Alice"].Run(() => crate.ReceiveHealing(80));
		play.Wait(0.1f);
		// Healing 80 from 0 stops at the crate's maximum of 50.
		Assert.Equal(50, copy.GetHealth());
	}

	[Fact]
	public void J12_AfterFallingIntoTheZoneTheOwnerIsBackAtItsTeamsSpawnAndHiddenMeanwhileElsewhere()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkPlayerScript bob = Player(play, "Bob", true);
		NetworkPlayerScript copy = Player(play, "Alice", false);
		play["Bob"].Axes["Horizontal"] = 1;
		// The player keeps moving right until the owner's peer logs that it entered the respawn
		// zone.
		WaitUntil(play, () => play.Log.Contains("[Bob] object Soldier(Clone) hit a respawn collision"), 8);
		play["Bob"].Axes["Horizontal"] = 0;
		play.Wait(1);
		// One second in, the owner is already at its team's spawn at (0, 0, 30). Its remote copy's
		// body is hidden, and both objects have their CharacterController removed.
		Assert.False(Look(copy, "Model/Body").enabled);
		Assert.Null(copy.GetComponent<CharacterController>());
		Assert.Null(bob.GetComponent<CharacterController>());
		Assert.Equal(new Vector3(0, 0, 30), bob.transform.position);
		// 2.5 s after the zone hit, the body and both controllers are back, and the copy has
		// caught up to the spawn.
		play.Wait(1.5f);
		Assert.True(Look(copy, "Model/Body").enabled);
		Assert.NotNull(copy.GetComponent<CharacterController>());
		Assert.NotNull(bob.GetComponent<CharacterController>());
		Assert.True((copy.transform.position - new Vector3(0, 0, 30)).magnitude < 0.1f);
	}

	[Fact]
	public void RacerRespawnsAtItsOwnSpawnPoint()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Racer", "Red Racer");
		NetworkPlayerScript bob = Player(play, "Bob", true);
		Vector3 start = bob.transform.position;
		play["Bob"].Axes["Vertical"] = 1;
		play.Wait(1);
		play["Bob"].Axes["Vertical"] = 0;
		// A DebugKill respawn runs on the owner's peer after the car has driven forward for a
		// second.
		play["Bob"].Run(() => bob.GetComponent<Network_RespawnableObject>().Respawn(Network_RespawnableObject.RespawnReason.DebugKill));
		play.Wait(0.12f);
		Assert.Equal(start, bob.transform.position);
		// The other racer's position differs from this start, so each car returns to its own spawn
		// point rather than a shared one.
		Assert.NotEqual(start, Player(play, "Alice", true).transform.position);
	}

	[Fact]
	public void J13_ARocketExplodesOnEveryPeerAndABulletHurtsOnceFromTheOwnersCopy()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Racer", "Blue FPS");
		// Turns the soldier for 3.34 s so that it is in a position where the rocket reaches it.
		play["Bob"].Axes["Horizontal"] = -1;
		play.Wait(3.34f);
		play["Bob"].Axes["Horizontal"] = 0;
		NetworkRacerPlayerScript alice = (NetworkRacerPlayerScript)Player(play, "Alice", true);
		DamageReceiver bob = Player(play, "Bob", true).hp;
		play["Alice"].Run(() => alice.ShootMissile());
		WaitUntil(play, () => bob.GetHealth() < 100, 2.5f);
		play.Wait(0.1f);
		// The rocket takes 40 off 100, and both peers agree.
		Assert.Equal(60, bob.GetHealth());
		Assert.Equal(60, Player(play, "Alice", false).hp.GetHealth());
		Assert.Single(play.FindAll<DeathExplosionScript>("Alice"));
		Assert.Single(play.FindAll<DeathExplosionScript>("Bob"));
		// Each peer shows its own explosion, and the rocket is gone from the victim's peer.
		Assert.Empty(play.FindAll<Network_AreaEffectDamageDealer>("Bob"));
		play["Alice"].Run(() =>
		{
			// The bullet is created through the network on the shooter's peer, credited to the
			// shooter's node and sent along +z at 20 units per second.
			GameObject bullet = (GameObject)Network.Instantiate(play["Alice"].Prefabs["Bullet"], new Vector3(20, 1, 25), Quaternion.identity, 0);
			bullet.GetComponent<Network_DamageDealer>().SetNetworkPlayerNode(alice.GetPlayerNode());
			bullet.rigidbody.velocity = new Vector3(0, 0, 20);
		});
		play.Wait(0.6f);
		// Health drops from 60 to 35, a single 25-point hit. The bullet's copy on the victim's
		// peer does not add a second one.
		Assert.Equal(35, bob.GetHealth());
	}

	[Fact]
	public void RocketDamageFallsToZeroAtItsRadiusAndARocketEndsAfterItsLifetime()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red Racer", "Blue FPS");
		NetworkPlayerScript alice = Player(play, "Alice", true);
		// The victim's remote copy on the shooter's peer; its collider gives the hit points below.
		DamageReceiver bob = Player(play, "Alice", false).hp;
		Network_AreaEffectDamageDealer[] rockets = new Network_AreaEffectDamageDealer[3];
		play["Alice"].Run(() =>
		{
			for (int i = 0; i < 3; i++)
			{
				// The three rockets are spaced 10 apart along z. Only the first two are made to
				// hit anything.
				GameObject rocket = (GameObject)Network.Instantiate(play["Alice"].Prefabs["RacerMissile"], new Vector3(-10, 1, 10 * i), Quaternion.identity, 0);
				rockets[i] = rocket.GetComponent<Network_AreaEffectDamageDealer>();
				rockets[i].SetNetworkPlayerNode(alice.GetPlayerNode());
			}
			// The far corner of the copy's collider bounds; the hits are placed 5 and 2.5 units
			// beyond it along x.
			Vector3 edge = bob.collider.bounds.max;
			foreach (float off in new[] { 5, 2.5f })
			{
				Collision hit = new Collision();
				hit.collider = bob.collider;
				hit.contacts = new ContactPoint[] { new ContactPoint() };
				hit.contacts[0].point = edge + new Vector3(off, 0, 0);
				hit.contacts[0].normal = Vector3.up;
				// The hit 5 beyond the edge goes to rocket 0 and the one 2.5 beyond goes to rocket
				// 1.
				rockets[off < 5 ? 1 : 0].OnCollisionEnter(hit);
			}
		});
		play.Wait(0.1f);
		// From 100 the owner is left with 80. The hit at 5 lies at the blast radius and adds
		// nothing, so the 20 comes from the hit at 2.5.
		Assert.Equal(80, Player(play, "Bob", true).hp.GetHealth());
		// The rocket that never hit anything is still alive on the other peer.
		Assert.Single(play.FindAll<Network_AreaEffectDamageDealer>("Bob"));
		play.Wait(3);
		// Three seconds later the unexploded rocket has ended on both peers through its lifetime
		// alone.
		Assert.Empty(play.FindAll<Network_AreaEffectDamageDealer>("Alice"));
		Assert.Empty(play.FindAll<Network_AreaEffectDamageDealer>("Bob"));
	}

	[Fact]
	public void J14_RemoteCopiesFollowTheOwnerATenthOfASecondBehindAndRideTheElevator()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Blue Racer", "Red FPS");
		NetworkPlayerScript car = Player(play, "Alice", true);
		NetworkPlayerScript carCopy = Player(play, "Bob", false);
		NetworkPlayerScript soldier = Player(play, "Bob", true);
		NetworkPlayerScript soldierCopy = Player(play, "Alice", false);
		play["Alice"].Axes["Vertical"] = 1;
		play["Alice"].Axes["Horizontal"] = 1;
		play["Bob"].Axes["Horizontal"] = -1;
		play.Wait(0.3f);
		// Snapshots the owners 0.3 s into moving. The copies should reach these poses 0.1 s later.
		Vector3 carThen = car.transform.position, soldierThen = soldier.transform.position;
		Quaternion turnThen = car.transform.rotation;
		play.Wait(0.1f);
		Assert.True((carCopy.transform.position - carThen).magnitude < 0.05f);
		Assert.True(Quaternion.Angle(carCopy.transform.rotation, turnThen) < 0.5f);
		Assert.True((soldierCopy.transform.position - soldierThen).magnitude < 0.05f);
		// The passenger-gun animation is started on the owner's peer. After 0.7 s the copy's
		// synced state and its Model animation both show it.
		play["Alice"].Run(() => car.GetComponent<RacerAnimationControllerScript>().PlayPassengerGun(true));
		play.Wait(0.7f);
		play["Bob"].Axes["Horizontal"] = 0;
		Assert.Equal(NetworkSyncAnimation_Racer.AniStates.passengerGun, carCopy.GetComponentInChildren<NetworkSyncAnimation_Racer>().currentAnimation);
		Assert.True(carCopy.transform.Find("Model").animation.IsPlaying("passengerGun"));
		play.Wait(0.5f);
		Transform elevator = play.Find<ElevatorTriggerScript>("Alice").transform.parent;
		Assert.True(elevator.position.y > 0.5f);
		// The soldier's copy rides 0.25 above the elevator it stands on, checked to 2 decimal
		// places.
		Assert.Equal(elevator.position.y + 0.25f, soldierCopy.transform.position.y, 2);
		Assert.True(play.Find<ElevatorTriggerScript>("Bob").transform.parent.position.y > 0.4f);
		Assert.True(soldier.transform.position.y > 0.4f);
	}

	[Fact]
	public void PosSyncInterpolatesBetweenTwoStatesAndStopsExtrapolatingAtTheLimit()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Blue Racer", "Red FPS");
		NetworkPlayerScript car = Player(play, "Alice", true);
		Network_PosSync copy = Player(play, "Bob", false).GetComponent<Network_PosSync>();
		play["Alice"].Axes["Vertical"] = 1;
		// Sets the copy to render 0.11 s in the past.
		copy.m_InterpolationBackTime = 0.11;
		play.Wait(1);
		float before = car.transform.position.z;
		play.Wait(0.02f);
		float after = car.transform.position.z;
		play.Wait(0.1f);
		// The copy renders 0.11 s in the past, so now (before's time + 0.12) it shows before's
		// time + 0.01. That lies halfway between the two samples, 0.02 s apart, so its z is their
		// average.
		Assert.Equal((before + after) / 2, copy.transform.position.z, 2);
		// A negative back time asks for a moment after the newest state. At -0.3 that is still
		// within the extrapolation limit, and the copy matches the owner.
		copy.m_InterpolationBackTime = -0.3;
		play.Wait(0.02f);
		Assert.Equal(car.transform.position.z, copy.transform.position.z, 2);
		copy.m_InterpolationBackTime = -0.7;
		copy.transform.position = Vector3.zero;
		play.Wait(0.02f);
		// At -0.7 the limit is exceeded, so the copy is not moved from where the test put it.
		Assert.Equal(Vector3.zero, copy.transform.position);
	}

	[Fact]
	public void J15_MinimapPlacesOwnTeamAlwaysRivalsAndNeutralsByTheHostsSwitchesAndTurnsIcons()
	{
		Play play = new Play("Alice", "Bob", "Carol");
		play.Lobby("Red FPS", "Blue FPS", "Red Racer");
		MiniMap2D map = play.Find<MiniMap2D>("Alice");
		Assert.Equal(new Rect(1182, 184, 20, 20), Icon(play, "pilotRedTeamTexture").Rect);
		Assert.Equal(new Rect(1164.5f, 190.5f, 7, 7), Icon(play, "soldierLocalPlayerTexture").Rect);
		Assert.Null(Icon(play, "soldierBlueTeamTexture"));
		Assert.Null(Icon(play, "defaultNoIcon"));
		// Rival icons are hidden until showHostiles is set on the first peer's map.
		map.showHostiles = true;
		play.Wait(0.1f);
		Assert.NotNull(Icon(play, "soldierBlueTeamTexture"));
		// Making a hacker node neutral moves it to the neutral icon, and showNeutrals then adds a
		// second neutral icon.
		MiniMapElement node = play.FindAll<MiniMapElement>("Alice").First(e => e.miniMapDisplayType == MiniMap2D.MiniMapDisplayType.HackerNode);
		node.team = Team.Neutral;
		play.Wait(0.1f);
		Assert.Single(play.Screen("Alice"), d => d.Image == "defaultNoIcon");
		map.showNeutrals = true;
		play.Wait(0.1f);
		Assert.Equal(2, play.Screen("Alice").Count(d => d.Image == "defaultNoIcon"));
		Player(play, "Alice", true).transform.rotation = Quaternion.Euler(0, 45, 0);
		play["Alice"].Run(() => Object.Destroy(node.gameObject));
		play.Wait(0.1f);
		Assert.Single(play.Screen("Alice"), d => d.Image == "defaultNoIcon");
		// The player is turned 45 degrees, so its 7-wide icon now spans 7 × (cos 45 + sin 45) ≈
		// 9.9.
		Assert.Equal(9.9f, Icon(play, "soldierLocalPlayerTexture").Rect.width, 1);
	}

	/// <summary>
	/// Looks only at the first peer's screen, whose map these tests check.
	/// </summary>
	static GuiDraw Icon(Play play, string image)
	{
		return play.Screen("Alice").FirstOrDefault(d => d.Image == image);
	}
}
