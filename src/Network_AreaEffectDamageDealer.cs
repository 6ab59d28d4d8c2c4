/*
 * Drives an exploding projectile that flies without gravity and destroys itself after
 * rocketLifetime on every peer. On the owning peer, a collision spawns the explosion and tells the
 * other peers to do the same and drop their copy. It then sends ReceiveDamage to every collider
 * within explosionRadius, scaled down linearly with distance. The dealer's player node rides along
 * in the damage info so kills can be credited.
 */
using UnityEngine;
using System.Collections.Generic;

public class Network_AreaEffectDamageDealer : MonoBehaviour {
	
	public GameObject explosion;
	public float damageFallOffMultiplier = 1;
	public float damageWhenHit = 100;
	public float explosionRadius = 3;
	NetworkPlayerNode playerNode;
	public bool printVerboseInfo =false;
	
	public Transform smokeTrail;
	public float rocketLifetime=3.0f;
	
	public void Start(){

		gameObject.rigidbody.useGravity = false;
		Invoke("Kill",rocketLifetime);
		if (networkView.isMine){
			// Remote copies start their own lifetime timer through this RPC so they expire too.
			networkView.RPC ("RPC_InvokeKill",RPCMode.Others);
		}
	}
	
	public void IgnoreColliders(List<Collider>ignoreColliderList){
		foreach(Collider c in ignoreColliderList){
			Physics.IgnoreCollision(c,collider);
			}
	}
	

	public void SetNetworkPlayerNode(NetworkPlayerNode node){
	// The projectile passes through every object tagged RacerTunnel.
	GameObject[] gos = GameObject.FindGameObjectsWithTag ("RacerTunnel");
   
    foreach (GameObject go in gos) { 
		
        Physics.IgnoreCollision(go.transform.collider,collider);
    	}
		playerNode=node;
		Debug.Log("Network_DamageDealer set to "+NetworkPlayerConnectionInfo.NetworkPlayerInfo(playerNode.networkPlayer));
	}
	
	
	public void OnCollisionEnter(Collision collision){
		float distanceFromTarget=0;
		if (networkView.isMine){
				// Only the first contact sets the explosion point and its orientation.
				ContactPoint contact = collision.contacts[0];
				Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
				networkView.RPC("RPC_RocketDestroySync",RPCMode.Others, contact.point,rot);
				Instantiate(explosion, contact.point, rot);
				Vector3 origin = contact.point;
				Collider[] hitColliders = Physics.OverlapSphere(origin, explosionRadius);
			
				foreach(Collider thisCollider in hitColliders){
					if(thisCollider){
						GameObject hitObject=thisCollider.gameObject;
						// This skips the projectile's own collider.
						if (hitObject != gameObject) {
							Vector3 colliderPoint = thisCollider.ClosestPointOnBounds (origin);
							distanceFromTarget = Vector3.Distance (colliderPoint, origin);
							// For example, with radius 3 and distance 1.5 the multiplier is
							// 1-0.5=0.5, so damageWhenHit 100 with falloff 1 gives 50. A distance
							// of 3 or more gives 0.
							float damageProximityMultiplier=(1-Mathf.Clamp01((distanceFromTarget)/(explosionRadius)));
   							float damage=damageProximityMultiplier*damageWhenHit*damageFallOffMultiplier;
							
							if (printVerboseInfo){
								print("Area effect explosion hit "+hitObject.name);
								print("Explosion distance from target: " + distanceFromTarget);
								print("damageWhenHit: " + damageWhenHit);
								print(1-Mathf.Clamp01((distanceFromTarget)/(explosionRadius)));
								print("Area Effect Damage: " + damage);}
							DamageReceiverComponent.DamageInfo dmgInfo = new DamageReceiverComponent.DamageInfo(damage,playerNode);
							hitObject.SendMessage("ReceiveDamage",dmgInfo,SendMessageOptions.DontRequireReceiver);
     		  			}
					}
   			}
			// The owner destroys its copy here, and the other copies go through
			// RPC_RocketDestroySync.
			Kill();
		}
	}
	
	[RPC]
	void RPC_RocketDestroySync(Vector3 contactPoint,Quaternion rotation){
		Instantiate(explosion,contactPoint,rotation);
		Kill();
		}
	
	[RPC]
	void RPC_InvokeKill(){
		Invoke("Kill",rocketLifetime);
	}
		
	void Kill() {

	ParticleEmitter emitter = GetComponentInChildren<ParticleEmitter>();
	
	if (emitter)
	emitter.emit = false;
	

	
	// Detaching the trail leaves it in the scene after the projectile is destroyed, with emission
	// already stopped.
	smokeTrail.parent = null;
	
	
	Destroy (gameObject);

}


}
