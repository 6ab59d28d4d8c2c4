using UnityEngine;

/// <summary>
/// Picks the racer's animation through NetworkSyncAnimation_Racer, which cross-fades to it and
/// streams it to the other peers.
/// </summary>
public class RacerAnimationControllerScript : MonoBehaviour
{
	private NetworkSyncAnimation_Racer syncAnimation;

	void Awake()
	{
		syncAnimation = GetComponentInChildren<NetworkSyncAnimation_Racer>();
	}

	/// <summary>
	/// With a passenger the car shows the passenger's gun, without one the car's own gun.
	/// </summary>
	public void PlayPassengerGun(bool hasPassenger)
	{
		if (hasPassenger)
		{
			syncAnimation.SyncAnimation(NetworkSyncAnimation_Racer.AniStates.passengerGun.ToString());
		}
		else
		{
			syncAnimation.SyncAnimation(NetworkSyncAnimation_Racer.AniStates.carGun.ToString());
		}
	}
}
