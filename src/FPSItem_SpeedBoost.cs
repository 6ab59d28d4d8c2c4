/*
 * When a soldier uses it, passes speedMultiplier and duration to that soldier's ApplySpeedBoost.
 */
using UnityEngine;

public class FPSItem_SpeedBoost : FPSItem
{
	public float speedMultiplier = 2f;
	public float duration = 10f;

	protected override void FPSPlayerUse(NetworkFPSPlayerScript fpsPlayerScript, bool isPremium)
	{
		fpsPlayerScript.ApplySpeedBoost(speedMultiplier, duration);
	}
}
