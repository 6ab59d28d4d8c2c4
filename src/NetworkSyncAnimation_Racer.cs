using UnityEngine;

public class NetworkSyncAnimation_Racer : MonoBehaviour {
	public enum AniStates{charge = 0, carGun, passengerGun}
				
	public AniStates currentAnimation = AniStates.carGun; 
	public AniStates lastAnimation = AniStates.carGun;

	public void SyncAnimation(string animationValue)
	{
		//need to unbox the cast! Essentially convert this odd bit-wise cast to a single/long value
		currentAnimation =  (AniStates)System.Enum.Parse(typeof(AniStates),animationValue);
	}
	
	void Update()
	{
		//if we are crossfading
		if(lastAnimation != currentAnimation)
		{
			lastAnimation = currentAnimation;
			//CrossFade enoguh to ensure not
			//abrubt cuts!!

			animation.CrossFade(System.Enum.GetName(typeof(AniStates),currentAnimation));

			//in case we are mid charge, set it back to one if we need to swtich
			animation["carGun"].normalizedSpeed = 1;
			animation["passengerGun"].normalizedSpeed = 1;
		}
	}

	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		if(stream.isWriting)
		{
			// Sent as a char because BitStream has no enum overload; the values are small enough
			// to fit.
			char boxedAni = (char)currentAnimation;
			stream.Serialize(ref boxedAni);
		}
		else
		{
			char boxedAni = '\0';
			stream.Serialize(ref boxedAni);
			currentAnimation = (AniStates)boxedAni ;
		}
	}
}
