/*
 * Racer item whose use makes the racer shoot a missile.
 */
using UnityEngine;

public class RacerItem_Missile : RacerItem {

	protected override void RacerPlayerUse(NetworkRacerPlayerScript racerPlayerScript, bool isPremium)
	{
		racerPlayerScript.ShootMissile();
	}
}
