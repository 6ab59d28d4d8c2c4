using System.Linq;
using UnityEngine;
using Xunit;

public class SoldierTests
{
	static NetworkFPSPlayerScript Soldier(Play play, string peer, string owner)
	{
		return play.FindAll<NetworkFPSPlayerScript>(peer).Single(s => s.GetPlayerNode() != null && s.GetPlayerNode().playerName == owner);
	}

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
		Assert.Equal(new[] { true, false, false, false }, weapons.Select(w => w.active));
		Assert.Equal("weaponTexturesRed0", play.Screen("Alice").Single(d => d.Rect.y == 880).Image);
		Assert.NotNull(play.Draw("Alice", "SoldierAmmoInfinite_Red"));

		play["Alice"].Run(() => alice.SwitchToWeapon(NetworkFPSPlayerScript.Weapon.AssaultRifle));
		play.Wait(0.5f);
		Assert.Contains("[Alice] sound switchWeaponSound", play.Log);
		Assert.Equal(NetworkFPSPlayerScript.Weapon.Pistol, alice.GetCurrentWeaponEnum());
		play.Wait(0.6f);
		Assert.Equal(new[] { false, true, false, false }, weapons.Select(w => w.active));
		Assert.Equal("weaponTexturesRed1", play.Screen("Alice").Single(d => d.Rect.y == 880).Image);
		Assert.Equal("60", play.Draw("Alice", "SoldierAmmoNormal_Red").Text);

		play.Wait(3);
		Assert.False(Soldier(play, "Bob", "Alice").GetComponent<FPSAnimationControllerScript>().myWeaponAnimScript.animation.IsPlaying("shoot"));
		play["Alice"].Run(() => alice.ApplyDamageBoost(2, 10));
		play["Alice"].Axes["Fire1"] = 1;
		play.Wait(0.3f);
		play["Alice"].Axes["Fire1"] = 0;
		play.Wait(0.1f);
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
		play["Bob"].Run(() => bob.IncrementRating(4));
		play.Wait(0.1f);
		Assert.Equal("5", play.Draw("Bob", "SoldierKillRatingNormal_Blue").Text);
		Assert.NotNull(play.Draw("Bob", "SoldierChargeOff"));
		Assert.Equal("weaponTexturesBlue0", play.Screen("Bob").Single(d => d.Rect.y == 880).Image);
		Assert.NotNull(play.Draw("Bob", "SoldierAmmoInfinite_Blue"));
		play.Wait(3);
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

	static float Alpha(Transform t)
	{
		return t.GetComponentsInChildren<Renderer>().Select(r => r.material.color.a).Distinct().Single();
	}

	static void Place(Play play, string peer, NetworkFPSPlayerScript soldier, float z)
	{
		play[peer].Run(() => soldier.transform.position = new Vector3(0, 0, z));
	}

	[Fact]
	public void J18_PileGivesAGlowingChargeTheEnemyGeneratorScoresItDyingDropsIt()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		NetworkFPSPlayerScript aliceSeenByBob = Soldier(play, "Bob", "Alice");
		play["Alice"].Axes["Vertical"] = 1;
		play.Wait(1.5f);
		Assert.Contains("[Alice] sound onChargeSound", play.Log);
		Assert.NotNull(play.Draw("Alice", "SoldierChargeOn"));
		Assert.Equal(1, Alpha(alice.transform.Find("PlayerCamera/Weapons")));
		Assert.True(aliceSeenByBob.HasCharge());
		Assert.Equal(1, Alpha(aliceSeenByBob.transform.Find("Model")));

		Place(play, "Alice", alice, 56);
		play.Wait(1);
		Assert.Contains("[Alice] FPS charge hit Generator!", play.Log);
		Assert.NotNull(play.Draw("Alice", "SoldierChargeOff"));
		Assert.False(aliceSeenByBob.HasCharge());
		Assert.Equal(0, Alpha(aliceSeenByBob.transform.Find("Model")));
		Assert.Equal(0, Alpha(alice.transform.Find("PlayerCamera/Weapons")));
		// 150 + 75 of the 300 points: the red bar is three quarters of 400 wide
		Assert.Equal(300, play.Draw("Bob", "redGuiStyle").Rect.width);

		Place(play, "Alice", alice, -24);
		play.Wait(0.5f);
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

		play["Alice"].Axes["Jump"] = 1;
		play.Wait(0.1f);
		play["Alice"].Axes["Jump"] = 0;
		Assert.Null(alice.transform.parent);
		Assert.True(alice.transform.position.y > 8);
		Assert.Equal(FPS_PickMeUpScript.State.Ejecting, alice.GetComponentInChildren<FPS_PickMeUpScript>().myState);
		Assert.True(alice.GetComponent<FPS_Walker_CS>().enabled);
		play.Wait(0.1f);
		Assert.False(car.isCarFull || carSeenByAlice.isCarFull || aliceSeenByBob.isPassenger);
		play.Wait(2);
		play["Alice"].Axes["Horizontal"] = 1;
		play.Wait(0.6f);
		play["Alice"].Axes["Horizontal"] = -1;
		play.Wait(1);
		play["Alice"].Axes["Horizontal"] = 0;
		Assert.True(car.isCarFull);

		play["Bob"].Run(() => car.hp.ReceiveDamage(new DamageReceiverComponent.DamageInfo(200, null)));
		play.Wait(0.2f);
		int index = play.Log.IndexOf("[Alice] DeathFromCar in NetworkFPSPlayerScript");
		Assert.True(index > 0);
		Assert.Contains("[Alice] calling RPC update health with current HP: 0", play.Log.Skip(index));
		Assert.Null(alice.transform.parent);
	}

	static float Walked(Play play, string peer, NetworkFPSPlayerScript soldier, string axis, float seconds)
	{
		Vector3 from = soldier.transform.position;
		play[peer].Axes[axis] = 1;
		play.Wait(seconds);
		play[peer].Axes[axis] = 0;
		return Vector3.Distance(from, soldier.transform.position);
	}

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
		play.Lobby("Red FPS", "Blue FPS");
		NetworkFPSPlayerScript alice = Soldier(play, "Alice", "Alice");
		play["Alice"].Axes["Horizontal"] = -1;
		play.Wait(1);
		play["Alice"].Axes["Horizontal"] = 0;
		Assert.Equal("Elevator", alice.transform.parent.name);
		Assert.True(Soldier(play, "Bob", "Alice").onElevator);
		play.Wait(0.75f);
		Assert.Equal(2, alice.transform.position.y, 0.1);
		play.Wait(1.5f);
		Assert.Equal(0, alice.transform.position.y, 0.1);

		play["Alice"].Axes["Horizontal"] = -1;
		play.Wait(1.5f);
		play["Alice"].Axes["Horizontal"] = 0;
		Assert.Contains("[Alice] sound launchSound", play.Log);
		Assert.True(alice.transform.position.y > 4 && alice.transform.position.z > -26);
		play.Wait(1.5f);
		Assert.Equal(0, alice.transform.position.y, 0.1);

		Assert.Equal(3, Turned(play, "Alice", alice), 2);
		play["Alice"].PressKey(KeyCode.RightBracket);
		play.Wait(0.04f);
		Assert.Equal(3.5f, Turned(play, "Alice", alice), 2);
		Assert.Equal(0, alice.cameraLocation.localEulerAngles.y);

		play["Alice"].Run(() => alice.ApplySpeedBoost(2, 0.5f));
		Assert.InRange(Walked(play, "Alice", alice, "Vertical", 0.25f), 2.8f, 3.1f);
		play["Alice"].Run(() => alice.ApplyDamageBoost(3, 0.5f));
		Network_Weapon pistol = alice.GetComponentInChildren<Network_Weapon>();
		Assert.Equal(3, pistol.GetDamageMultiplier());
		play.Wait(0.6f);
		Assert.Contains("[Alice] sound endSpeedBoostSound", play.Log);
		Assert.Contains("[Alice] sound endDamageBoostSound", play.Log);
		Assert.Equal(1, pistol.GetDamageMultiplier());
		Assert.InRange(Walked(play, "Alice", alice, "Vertical", 0.25f), 1.4f, 1.55f);

		play["Alice"].Run(() => alice.OnUsingChat());
		int sounds = play.Log.Count(l => l == "[Alice] sound PistolFireSound");
		play["Alice"].Axes["Fire1"] = 1;
		Assert.Equal(0, Walked(play, "Alice", alice, "Vertical", 0.25f));
		Assert.Equal(0, Turned(play, "Alice", alice));
		Assert.True(play["Alice"].ShowCursor);
		Assert.Equal(sounds, play.Log.Count(l => l == "[Alice] sound PistolFireSound"));
		play["Alice"].Run(() => alice.OnNotUsingChat());
		Assert.InRange(Walked(play, "Alice", alice, "Vertical", 0.25f), 1.4f, 1.55f);
		Assert.True(play.Log.Count(l => l == "[Alice] sound PistolFireSound") > sounds);
	}
}
