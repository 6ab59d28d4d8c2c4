/*
 * Drives two- to four-peer matches through the Play harness and checks the soldier's weapons, HUD,
 * charge carrying, car riding, elevator, jump pad, boosts and chat lock. A few static helpers find
 * a peer's copy of a soldier, list its weapon objects, move it, hurt it, and measure how far it
 * walks or turns under held input. Input is set on one peer's axes, time advances with play.Wait,
 * and then each peer's own objects, screen draws and the shared log are read. Many asserts check
 * both the acting peer and a remote peer's copy of the same soldier, so network replication is
 * tested along with local state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoldierTests
{
	/// <summary>
	/// Picks, from peer's scene, the one soldier whose player node is named owner; soldiers without
	/// a node are skipped, and Single throws unless exactly one matches, so a missing or duplicated
	/// soldier fails the test at once.
	/// </summary>
	static NetworkFPSPlayerScript Soldier(Play play, string peer, string owner)
	{
		return play.FindAll<NetworkFPSPlayerScript>(peer).Single(s => s.GetPlayerNode() != null && s.GetPlayerNode().playerName == owner);
	}

	/// <summary>
	/// Returns the children of the soldier's PlayerCamera/Weapons transform in hierarchy order;
	/// tests index this array and compare active flags by position, so the order of those children
	/// matters.
	/// </summary>
	static GameObject[] Weapons(NetworkFPSPlayerScript soldier)
	{
		return soldier.transform.Find("PlayerCamera/Weapons").Cast<Transform>().Select(t => t.gameObject).ToArray();
	}

	[Fact]
	public void J16_SoldierSwitchesWeaponsAndFiresWithAmmoFallOffBoostAndAnimation()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		NetworkFPSPlayerScript bob = Soldier(play, "Bob", "Bob");
		GameObject[] weapons = Weapons(alice);
		Assert.Equal(4, weapons.Length);
		// Only the first weapon object starts active, and the HUD draw at y 880 is the weapon
		// icon, index 0 in its texture name.
		Assert.Equal(new[] { true, false, false, false }, weapons.Select(w => w.active));
		Assert.Equal("weaponTexturesRed0", play.Screen("Alice").Single(d => d.Rect.y == 880).Image);
		Assert.NotNull(play.Draw("Alice", "SoldierAmmoInfinite_Red"));

		// The assault-rifle item is used with Alpha1; 0.5 s later the switch sound has played but
		// the pistol is still current, and only after a further 0.6 s does the second weapon
		// object become active, showing 60 rounds.
		play.AddItem("Alice", MatchLevel.AssaultRifleItemID);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.5f);
		Assert.Contains("[Alice] sound switchWeaponSound", play.Log);
		Assert.Equal(NetworkFPSPlayerScript.Weapon.Pistol, alice.GetCurrentWeaponEnum());
		play.Wait(0.6f);
		Assert.Equal(new[] { false, true, false, false }, weapons.Select(w => w.active));
		Assert.Equal("weaponTexturesRed1", play.Screen("Alice").Single(d => d.Rect.y == 880).Image);
		Assert.Equal("60", play.Draw("Alice", "SoldierAmmoNormal_Red").Text);

		play.Wait(3);
		// Before any shot Bob's copy of Alice is not playing the shoot animation, so the later
		// true assert proves the firing was replicated.
		Assert.False(Soldier(play, "Bob", "Alice").GetComponent<FPSAnimationControllerScript>().myWeaponAnimScript.animation.IsPlaying("shoot"));
		play.AddItem("Alice", MatchLevel.DamageBoostItemID);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play["Alice"].Axes["Fire1"] = 1;
		play.Wait(0.3f);
		play["Alice"].Axes["Fire1"] = 0;
		play.Wait(0.1f);
		// Shots fired are read back from the ammo count, which starts at 60, so the damage check
		// holds however many shots fit in 0.3 s of held Fire1; e.g. 5 shots leave 55 rounds and
		// 100 - 55 = 45 health on Bob.
		int shots = 60 - alice.GetAmmoCount();
		Assert.Equal((60 - shots).ToString(), play.Draw("Alice", "SoldierAmmoNormal_Red").Text);
		// 8 falling to 4 over the rifle's range of 80: 5.025 at 59.5, doubled, takes 11 a hit
		Assert.Equal(100 - 11 * shots, bob.hp.GetHealth());
		FPSAnimationControllerScript seenByBob = Soldier(play, "Bob", "Alice").GetComponent<FPSAnimationControllerScript>();
		Assert.Equal(NetworkFPSPlayerScript.Weapon.AssaultRifle, seenByBob.myWeaponAnimScript.myWeapon);
		Assert.True(seenByBob.myWeaponAnimScript.animation.IsPlaying("shoot"));
	}

	[Fact]
	public void J17_HudShowsHealthHitsChargeRatingWeaponAndAmmo_KillRaisesRatingDeathLowersIt()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkFPSPlayerScript bob = Soldier(play, "Bob", "Bob");
		// Rating starts at 1 here: raising it by 4 shows 5 on Bob's HUD.
		play["Bob"].Run(() => bob.IncrementRating(4));
		play.Wait(0.1f);
		Assert.Equal("5", play.Draw("Bob", "SoldierKillRatingNormal_Blue").Text);
		Assert.NotNull(play.Draw("Bob", "SoldierChargeOff"));
		Assert.Equal("weaponTexturesBlue0", play.Screen("Bob").Single(d => d.Rect.y == 880).Image);
		Assert.NotNull(play.Draw("Bob", "SoldierAmmoInfinite_Blue"));
		play.Wait(3);
		// Alice holds fire for about 4 s, long enough to kill Bob; after the 2.5 s wait Bob has
		// respawned at full health, his rating fell from 5 to 2 and Alice's rose to 3, which Bob
		// also sees on her nameplate.
		play["Alice"].Axes["Fire1"] = 1;
		play.Wait(0.1f);
		// the pistol's 10 falling to 5 over 100: 7.03 at 59.5 takes 8, a medium hit
		Assert.Equal("92", play.Draw("Bob", "SoldierHealthDamaged_Blue").Text);
		Assert.NotNull(play.Draw("Bob", "MediumDamageOverlayStyle"));
		play.Wait(4);
		play["Alice"].Axes["Fire1"] = 0;
		play.Wait(2.5f);
		Assert.Equal("3", play.Draw("Alice", "SoldierKillRatingNormal_Red").Text);
		Assert.Equal("2", play.Draw("Bob", "SoldierKillRatingNormal_Blue").Text);
		Assert.Equal("100", play.Draw("Bob", "SoldierHealthNormal_Blue").Text);
		Assert.Equal("3", Soldier(play, "Bob", "Alice").GetPlayerNamePlateData());
	}

	/// <summary>
	/// Reads the one alpha shared by every renderer under t; Distinct().Single() throws if the
	/// renderers disagree, so the result also asserts that the whole model fades as one.
	/// </summary>
	static float Alpha(Transform t)
	{
		return t.GetComponentsInChildren<Renderer>().Select(r => r.material.color.a).Distinct().Single();
	}

	/// <summary>
	/// Moves the soldier on the given peer, the one that owns it, so other peers follow through the
	/// normal replication.
	/// </summary>
	static void Place(Play play, string peer, NetworkFPSPlayerScript soldier, float z, float x = 0)
	{
		play[peer].Run(() => soldier.transform.position = new Vector3(x, 0, z));
	}

	[Fact]
	public void J18_PileGivesAGlowingChargeTheEnemyGeneratorScoresItDyingDropsIt()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		NetworkFPSPlayerScript aliceSeenByBob = Soldier(play, "Bob", "Alice");
		// Walking forward for 1.5 s reaches the charge pile: the charge sound plays, the HUD
		// switches to the on icon, and both the first-person weapons and Bob's view of Alice's
		// model glow at full alpha.
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(1.5f);
		Assert.Contains("[Alice] sound onChargeSound", play.Log);
		Assert.NotNull(play.Draw("Alice", "SoldierChargeOn"));
		Assert.Equal(1, Alpha(alice.transform.Find("PlayerCamera/Weapons")));
		Assert.True(aliceSeenByBob.HasCharge());
		Assert.Equal(1, Alpha(aliceSeenByBob.transform.Find("Model")));

		// At z 56 Alice reaches the enemy generator, which takes the charge, turns both glows off
		// and adds to the red score bar.
		Place(play, "Alice", alice, 56);
		play.Wait(1);
		Assert.Contains("[Alice] FPS charge hit Generator!", play.Log);
		Assert.NotNull(play.Draw("Alice", "SoldierChargeOff"));
		Assert.False(aliceSeenByBob.HasCharge());
		Assert.Equal(0, Alpha(aliceSeenByBob.transform.Find("Model")));
		Assert.Equal(0, Alpha(alice.transform.Find("PlayerCamera/Weapons")));
		// 150 + 75 of the 300 points: the red bar is three quarters of 400 wide
		Assert.Equal(300, play.Draw("Bob", "redGuiStyle").Rect.width);

		// Back at z -24 she picks up a new charge; then 200 damage kills her, and the charge is
		// gone on both peers within 0.1 s.
		Place(play, "Alice", alice, -24);
		play.Wait(1);
		Assert.True(aliceSeenByBob.HasCharge());
		play["Alice"].Axes["Vertical"] = 0;
		play["Alice"].Run(() => alice.hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(200, null)));
		play.Wait(0.1f);
		Assert.NotNull(play.Draw("Alice", "SoldierChargeOff"));
		Assert.False(aliceSeenByBob.HasCharge());
		Assert.Equal(0, Alpha(aliceSeenByBob.transform.Find("Model")));
	}

	[Fact]
	public void J19_SoldierRidesATeammatesCarAsGunnerJumpsOffAndDiesWithIt()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Red Racer");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		NetworkFPSPlayerScript aliceSeenByBob = Soldier(play, "Bob", "Alice");
		NetworkRacerPlayerScript car = play.Find<NetworkRacerPlayerScript>("Bob");
		NetworkRacerPlayerScript carSeenByAlice = play.Find<NetworkRacerPlayerScript>("Alice");
		// Strafing right for 3.2 s brings Alice to Bob's car: she is parented to the passenger
		// seat, her walker is disabled, Bob's copy hides her model, and the car is marked full on
		// both peers.
		play["Alice"].Axes["Horizontal"] = 1;
		play.Wait(3.2f);
		play["Alice"].Axes["Horizontal"] = 0;
		Assert.Equal(carSeenByAlice.transform.Find("Racer_PassengerSeat"), alice.transform.parent);
		Assert.False(alice.GetComponent<FPS_Walker_CS>().enabled);
		Assert.True(aliceSeenByBob.isPassenger);
		Assert.All(aliceSeenByBob.transform.Find("Model").GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
		Assert.True(car.isCarFull && carSeenByAlice.isCarFull);
		PassengerTurretControlScript turret = car.GetComponentInChildren<PassengerTurretControlScript>();
		Assert.True(turret.enabled);
		Quaternion aim = turret.transform.localRotation;
		play["Alice"].Axes["Mouse X"] = 1;
		play.Wait(0.5f);
		play["Alice"].Axes["Mouse X"] = 0;
		play.Wait(0.2f);
		// the turret's yaw is the soldier's: 0.5 s of Mouse X at sensitivity 3
		Assert.Equal(75, Quaternion.Angle(aim, turret.transform.localRotation), 1);

		// A jump unparents her at once, lifts her above 8 units and sets the pick-me-up state to
		// Ejecting; the full flags and the hidden model clear one 0.1 s step later.
		play["Alice"].Axes["Jump"] = 1;
		play.Wait(0.1f);
		play["Alice"].Axes["Jump"] = 0;
		Assert.Null(alice.transform.parent);
		Assert.True(alice.transform.position.y > 8);
		Assert.Equal(FPS_PickMeUpScript.State.Ejecting, alice.GetComponentInChildren<FPS_PickMeUpScript>().myState);
		Assert.True(alice.GetComponent<FPS_Walker_CS>().enabled);
		play.Wait(0.1f);
		Assert.False(car.isCarFull || carSeenByAlice.isCarFull || aliceSeenByBob.isPassenger);
		Assert.All(aliceSeenByBob.transform.Find("Model").GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
		// After 2 s she walks right for 0.6 s and back left for 1 s to board again, so the car's
		// death can be tested with her aboard.
		play.Wait(2);
		play["Alice"].Axes["Horizontal"] = 1;
		play.Wait(0.6f);
		play["Alice"].Axes["Horizontal"] = -1;
		play.Wait(1);
		play["Alice"].Axes["Horizontal"] = 0;
		Assert.True(car.isCarFull);

		play["Bob"].Run(() => car.hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(200, null)));
		play.Wait(0.2f);
		// The death-by-car line must be in the log, and the zero-health update must come at or
		// after it, which Skip(index) enforces.
		int index = play.Log.IndexOf("[Alice] DeathFromCar in NetworkFPSPlayerScript");
		Assert.True(index > 0);
		Assert.Contains("[Alice] calling RPC update health with current HP: 0", play.Log.Skip(index));
		Assert.Null(alice.transform.parent);
	}

	/// <summary>
	/// Holds one input axis at value for the given seconds, releases it, and returns the
	/// straight-line distance the soldier moved; 0 means the input was ignored.
	/// </summary>
	static float Walked(Play play, string peer, NetworkFPSPlayerScript soldier, string axis, float value, float seconds)
	{
		Vector3 from = soldier.transform.position;
		play[peer].Axes[axis] = value;
		play.Wait(seconds);
		play[peer].Axes[axis] = 0;
		return Vector3.Distance(from, soldier.transform.position);
	}

	/// <summary>
	/// Holds Mouse X at 1 for one 0.02 s step and returns the signed yaw change; Mathf.DeltaAngle
	/// keeps a turn across 0/360 small, e.g. 359 to 2 gives 3.
	/// </summary>
	static float Turned(Play play, string peer, NetworkFPSPlayerScript soldier)
	{
		float from = soldier.transform.eulerAngles.y;
		play[peer].Axes["Mouse X"] = 1;
		play.Wait(0.02f);
		play[peer].Axes["Mouse X"] = 0;
		return Mathf.DeltaAngle(from, soldier.transform.eulerAngles.y);
	}

	[Fact]
	public void J20_ElevatorJumpPadSensitivityBoostsAndChat()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Red FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		// Alice starts walking 0.1 s before Bob, so she is already parented to the elevator before
		// Bob's input moves it; it carries her up to y 2 and back down to 0.
		play["Alice"].Axes["Horizontal"] = -1;
		play.Wait(0.1f);
		play["Bob"].Axes["Horizontal"] = -1;
		play.Wait(0.9f);
		play["Alice"].Axes["Horizontal"] = 0;
		Assert.Equal("Elevator", alice.transform.parent.name);
		Assert.True(Soldier(play, "Bob", "Alice").onElevator);
		play.Wait(0.1f);
		play["Bob"].Axes["Horizontal"] = 0;
		play.Wait(0.65f);
		Assert.Equal(2, alice.transform.position.y, 0.1);
		play.Wait(1.5f);
		Assert.Equal(0, alice.transform.position.y, 0.1);

		// Walking on to the jump pad launches her out of the elevator, above y 4 and forward past
		// z -26, and she lands again within 1.5 s.
		play["Alice"].Axes["Horizontal"] = -1;
		play.Wait(1.5f);
		play["Alice"].Axes["Horizontal"] = 0;
		Assert.Contains("[Alice] sound launchSound", play.Log);
		Assert.True(alice.transform.parent == null && !alice.onElevator);
		Assert.True(alice.transform.position.y > 4 && alice.transform.position.z > -26);
		play.Wait(1.5f);
		Assert.Equal(0, alice.transform.position.y, 0.1);

		// Default sensitivity gives 3 degrees a step, and one RightBracket press raises it to 3.5;
		// the camera's own yaw stays 0, so turning rotates the body.
		Assert.Equal(3, Turned(play, "Alice", alice), 2);
		play["Alice"].PressKey(KeyCode.RightBracket);
		play.Wait(0.04f);
		Assert.Equal(3.5f, Turned(play, "Alice", alice), 2);
		Assert.Equal(0, alice.cameraLocation.localEulerAngles.y);

		// Both boosts are cut to 0.5 s so that they end inside the 0.6 s wait below; at double
		// speed the 0.25 s walk covers about 3 units against about 1.5 without the boost.
		play.Find<FPSItem_SpeedBoost>("Alice").duration = play.Find<FPSItem_DamageBoost>("Alice").duration = 0.5f;
		play.AddItem("Alice", MatchLevel.SpeedBoostItemID);
		play.AddItem("Alice", MatchLevel.DamageBoostItemID);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.02f);
		Assert.InRange(Walked(play, "Alice", alice, "Vertical", 1, 0.25f), 2.8f, 3.1f);
		play["Alice"].PressKey(KeyCode.Alpha2);
		play.Wait(0.02f);
		Network_Weapon pistol = alice.GetComponentInChildren<Network_Weapon>();
		Assert.Equal(2, pistol.GetDamageMultiplier());
		play.Wait(0.6f);
		Assert.Contains("[Alice] sound endSpeedBoostSound", play.Log);
		Assert.Contains("[Alice] sound endDamageBoostSound", play.Log);
		Assert.Equal(1, pistol.GetDamageMultiplier());
		Assert.InRange(Walked(play, "Alice", alice, "Vertical", 1, 0.25f), 1.4f, 1.55f);

		// While chat is open, walking and turning do nothing, the cursor shows and held Fire1 adds
		// no pistol sounds; Fire1 stays held through OnNotUsingChat, so the count rising
		// afterwards shows firing resumes.
		play["Alice"].Run(() => alice.OnUsingChat());
		int sounds = play.Log.Count(l => l == "[Alice] sound PistolFireSound");
		play["Alice"].Axes["Fire1"] = 1;
		Assert.Equal(0, Walked(play, "Alice", alice, "Vertical", 1, 0.25f));
		Assert.Equal(0, Turned(play, "Alice", alice));
		Assert.True(play["Alice"].ShowCursor);
		Assert.Equal(sounds, play.Log.Count(l => l == "[Alice] sound PistolFireSound"));
		play["Alice"].Run(() => alice.OnNotUsingChat());
		Assert.InRange(Walked(play, "Alice", alice, "Vertical", 1, 0.25f), 1.4f, 1.55f);
		Assert.True(play.Log.Count(l => l == "[Alice] sound PistolFireSound") > sounds);
	}

	/// <summary>
	/// Target component that records each damage value it receives instead of taking health, so a
	/// single test can collect several shots in order.
	/// </summary>
	class Hits : DamageReceiverComponent
	{
		public readonly System.Collections.Generic.List<float> Damage = new System.Collections.Generic.List<float>();

		public override void ReceiveDamage(DamageInfo info)
		{
			Damage.Add(info.damage);
		}
	}

	[Fact]
	public void ShotDamageFallsToItsRangeValueAndStopsPastTheRange()
	{
		Play play = new Play("Alice");
		play.Lobby("Red FPS");
		// Fires a fresh pistol from y 50 along +z at a 4 x 4 x 1 box whose centre sits half a unit
		// past each distance, so its near face is exactly at that distance.
		float[] damage = play["Alice"].Run(() =>
		{
			Network_Weapon pistol = ((GameObject)Object.Instantiate(play["Alice"].Prefabs["Weapon_Pistol"], new Vector3(0, 50, 0), Quaternion.identity)).GetComponent<Network_Weapon>();
			GameObject target = new GameObject("Target");
			target.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
			Hits hits = target.AddComponent<Hits>();
			foreach (float distance in new float[] { 20, 50, 100, 101 })
			{
				target.transform.position = new Vector3(0, 50, distance + 0.5f);
				pistol.Reset(false);
				pistol.Fire();
			}
			return hits.Damage.ToArray();
		});
		// Four shots give three values: 9 at 20, 7.5 at 50 and 5 at the range of 100, while the
		// shot at 101 records nothing.
		Assert.Equal(new float[] { 9, 7.5f, 5 }, damage);
	}

	[Fact]
	public void EachWeaponTakesItsOwnSlotAndStopsFiringAtZeroAmmo()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		FPSAnimationControllerScript seenByBob = Soldier(play, "Bob", "Alice").GetComponent<FPSAnimationControllerScript>();
		GameObject[] weapons = Weapons(alice);
		// With no switch delay each SwitchToWeapon takes effect within one 0.04 s step, and the
		// weapon enum's int value indexes the HUD icon.
		alice.weaponSwitchDelay = 0;
		foreach (NetworkFPSPlayerScript.Weapon weapon in new[] { NetworkFPSPlayerScript.Weapon.Sniper, NetworkFPSPlayerScript.Weapon.RocketLauncher, NetworkFPSPlayerScript.Weapon.AssaultRifle, NetworkFPSPlayerScript.Weapon.Pistol })
		{
			play["Alice"].Run(() => alice.SwitchToWeapon(weapon));
			play.Wait(0.04f);
			Assert.Equal(new[] { "Weapon_" + weapon + "(Clone)" }, weapons.Where(w => w.active).Select(w => w.name));
			Assert.Equal("weaponTexturesRed" + (int)weapon, play.Screen("Alice").Single(d => d.Rect.y == 880).Image);
			Assert.Equal(weapon, seenByBob.myWeaponAnimScript.myWeapon);
		}
		// The third weapon object is given 2 rounds; after switching back to the rocket launcher
		// the HUD shows 2, and 3 s of held fire produce exactly two fire sounds and 0 left.
		weapons[2].GetComponent<Network_Weapon>().ammo = 2;
		play.AddItem("Alice", MatchLevel.RocketLauncherItemID, true);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.04f);
		Assert.Equal("10", play.Draw("Alice", "SoldierAmmoNormal_Red").Text);
		play["Alice"].Run(() => alice.SwitchToWeapon(NetworkFPSPlayerScript.Weapon.RocketLauncher));
		play.Wait(0.04f);
		Assert.Equal("2", play.Draw("Alice", "SoldierAmmoNormal_Red").Text);
		play["Alice"].Axes["Fire1"] = 1;
		play.Wait(3);
		Assert.Equal(2, play.Log.Count(l => l == "[Alice] sound RocketLauncherFireSound"));
		Assert.Equal("0", play.Draw("Alice", "SoldierAmmoNormal_Red").Text);
	}

	/// <summary>
	/// Damages the soldier on its owning peer and waits one step for health and the HUD to update.
	/// </summary>
	static void Hurt(Play play, string peer, NetworkFPSPlayerScript soldier, float damage)
	{
		play[peer].Run(() => soldier.hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(damage, null)));
		play.Wait(0.04f);
	}

	[Fact]
	public void HitOverlayFollowsTheLossAndRatingStaysWithinOneAndTheCap()
	{
		Play play = new Play("Alice");
		play.Lobby("Red FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		play.Wait(3.5f);
		string[] overlays = { "SmallDamageOverlayStyle", "MediumDamageOverlayStyle", "LargeDamageOverlayStyle" };
		// Each pair is damage and the index of the one overlay that must show: 7 is small, 8 and
		// 15 are medium, 16 is large, so the bands break between 7 and 8 and between 15 and 16.
		foreach (int[] loss in new[] { new[] { 7, 0 }, new[] { 8, 1 }, new[] { 15, 1 }, new[] { 16, 2 } })
		{
			Hurt(play, "Alice", alice, loss[0]);
			Assert.Equal(new[] { overlays[loss[1]] }, play.Screen("Alice").Select(d => d.Style).Intersect(overlays));
		}
		// A death from rating 1 respawns at full health with rating still 1, so the rating does
		// not go below one.
		Hurt(play, "Alice", alice, 100);
		play.Wait(2.5f);
		Assert.Equal("100", play.Draw("Alice", "SoldierHealthNormal_Red").Text);
		Assert.Equal("1", play.Draw("Alice", "SoldierKillRatingNormal_Red").Text);

		// These four kills lift the rating to 6 and switch the HUD to its premium style; three
		// enemy soldier kills then stop the level at 10.
		KillableObjectType[] kills = { KillableObjectType.EnemyTurret, KillableObjectType.FriendlyFPS, KillableObjectType.EnemyRacer, KillableObjectType.EnemyPuzzle };
		play["Alice"].Run(() => { foreach (KillableObjectType kill in kills) alice.OnKilledObject(kill); });
		play.Wait(0.04f);
		Assert.Equal("6", play.Draw("Alice", "SoldierKillRatingPremium_Red").Text);
		play["Alice"].Run(() => { for (int i = 0; i < 3; i++) alice.OnKilledObject(KillableObjectType.EnemyFPS); });
		Assert.Equal(10, alice.levelInFloat);
	}

	[Fact]
	public void ChargeScoresByTheCarriersLevelOnlyAtTheEnemyGenerator()
	{
		Play play = new Play("Alice");
		play.Lobby("Red FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		NetworkScoreBoard score = play.Find<NetworkScoreBoard>("Alice");
		// Alice gets a charge and one rating level; walking at her own end, z -56, keeps the
		// charge, and only the enemy generator at z 56 scores it.
		play["Alice"].Run(() => { alice.SetHasCharge(true); alice.IncrementRating(1); });
		Place(play, "Alice", alice, -56);
		Walked(play, "Alice", alice, "Vertical", -1, 0.6f);
		Assert.True(alice.HasCharge());
		Place(play, "Alice", alice, 56);
		Walked(play, "Alice", alice, "Vertical", 1, 0.6f);
		Assert.False(alice.HasCharge());
		// 75 and 8.5 a level above the first, rounded up
		Assert.Equal(84, score.totalScoreEarned);
	}

	[Fact]
	public void BoardingAnEnemysOrAFullCarIsRefused()
	{
		Play play = new Play("Alice", "Bob", "Carol", "Dave");
		play.Lobby("Red FPS", "Red Racer", "Red FPS", "Blue FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		NetworkFPSPlayerScript carol = Soldier(play, "Carol", "Carol");
		NetworkFPSPlayerScript dave = Soldier(play, "Dave", "Dave");
		NetworkRacerPlayerScript car = play.Find<NetworkRacerPlayerScript>("Bob");
		// Dave is on the blue team, so walking into the red car leaves both flags false; Alice
		// then boards, and Carol, coming to the same spot, is refused because the car is full.
		Place(play, "Dave", dave, -30, 23);
		Walked(play, "Dave", dave, "Horizontal", 1, 0.5f);
		Assert.False(dave.isPassenger || car.isCarFull);
		Place(play, "Alice", alice, -30, 17);
		Walked(play, "Alice", alice, "Horizontal", 1, 0.5f);
		Assert.True(alice.isPassenger && car.isCarFull);
		Place(play, "Carol", carol, -30, 17);
		Walked(play, "Carol", carol, "Horizontal", 1, 0.5f);
		Assert.False(carol.isPassenger);
		Assert.Null(carol.transform.parent);

		// A speed boost used by the passenger moves the car, whose speed rises above 1 within 0.5
		// s.
		play.AddItem("Alice", MatchLevel.SpeedBoostItemID);
		play["Alice"].PressKey(KeyCode.Alpha1);
		play.Wait(0.5f);
		Assert.True(car.GetComponent<CSharpCarScript>().GetCurrentSpeed() > 1);
	}

	[Fact]
	public void SensitivityStaysWithinOneToTenAndTheJumpPadForgetsASoldierWhoDiesOnIt()
	{
		Play play = new Play("Alice");
		play.Lobby("Red FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		// Each pair is a key and the sensitivity it must settle on; 20 presses in either direction
		// hit the limit, 1 or 10, which Turned reads as degrees a step.
		foreach (object[] presses in new[] { new object[] { KeyCode.LeftBracket, 1f }, new object[] { KeyCode.RightBracket, 10f } })
		{
			for (int i = 0; i < 20; i++)
			{
				play["Alice"].PressKey((KeyCode)presses[0]);
				play.Wait(0.04f);
			}
			Assert.Equal((float)presses[1], Turned(play, "Alice", alice), 2);
		}

		play.Wait(1);
		// Dies while launched above y 2 by the jump pad, respawns at (0, 0, -30), and is launched
		// again, giving two launch sounds, so the pad does not keep the dead soldier.
		Place(play, "Alice", alice, -30, -9);
		Walked(play, "Alice", alice, "Horizontal", -1, 0.5f);
		Assert.True(alice.transform.position.y > 2);
		Hurt(play, "Alice", alice, 100);
		play.Wait(2.5f);
		Assert.True(Vector3.Distance(new Vector3(0, 0, -30), alice.transform.position) < 0.1f);
		Place(play, "Alice", alice, -30, -9);
		Walked(play, "Alice", alice, "Horizontal", -1, 0.5f);
		Assert.Equal(2, play.Log.Count(l => l == "[Alice] sound launchSound"));
	}
}
