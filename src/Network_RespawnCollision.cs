/*
 * Kills whatever enters this trigger: the collider's root object, if it has a DamageReceiver, gets
 * its health set to zero.
 */
using UnityEngine;

//Ensures that there is a box collider
[RequireComponent(typeof (BoxCollider))]
public class Network_RespawnCollision : MonoBehaviour 
{
	void OnTriggerEnter(Collider other) 
	{
		
		Transform colliderParent = other.gameObject.transform.root;
		GameObject go = colliderParent.gameObject;
		
		print("object " + go.name + " hit a respawn collision");
		DamageReceiver dr = go.GetComponent<DamageReceiver>();
		if(dr)
		{
			dr.SetHealth(0, new DamageReceiverComponent.DamageInfo());
		}
	}
}
