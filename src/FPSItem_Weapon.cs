using UnityEngine;

/// <summary>
/// A premium item switches to the weapon with premium ammo.
/// </summary>
public class FPSItem_Weapon : FPSItem
{
	public NetworkFPSPlayerScript.Weapon weapon = NetworkFPSPlayerScript.Weapon.AssaultRifle;

	protected override void FPSPlayerUse(NetworkFPSPlayerScript fpsPlayerScript, bool isPremium)
	{
		fpsPlayerScript.SwitchToWeapon(weapon, isPremium);
	}
}
