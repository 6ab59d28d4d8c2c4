/*
 * When a soldier uses it, passes damageMultiplier and duration to that soldier's ApplyDamageBoost.
 */
using UnityEngine;

public class FPSItem_DamageBoost : FPSItem
{
	public float damageMultiplier = 2f;
	public float duration = 10f;

	protected override void FPSPlayerUse(NetworkFPSPlayerScript fpsPlayerScript, bool isPremium)
	{
		fpsPlayerScript.ApplyDamageBoost(damageMultiplier, duration);
	}
}
