/*
 * Racer item that calls ApplyShield for duration; the premium flag is ignored.
 */
using UnityEngine;

public class RacerItem_Shield : RacerItem
{
	public float duration = 5f;

	protected override void RacerPlayerUse(NetworkRacerPlayerScript racerPlayerScript, bool isPremium)
	{
		racerPlayerScript.ApplyShield(duration);
	}
}
