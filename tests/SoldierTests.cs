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
}
