/*
 * Racer item that calls ApplyBoost with force and duration; the premium flag is ignored.
 */
using UnityEngine;

public class RacerItem_Boost : RacerItem
{
	public float force = 1.5f;
	public float duration = 2f;

	protected override void RacerPlayerUse(NetworkRacerPlayerScript racerPlayerScript, bool isPremium)
	{
		racerPlayerScript.ApplyBoost(force, duration);
	}
}
