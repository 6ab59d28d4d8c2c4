/*
 * A pickup that a racer collects on contact. It sends PickupCharge up the hierarchy, moves to the
 * tagged hidden spot and ignores further contacts. After respawnDelay it returns to its start
 * position. The hidden spot and start position are recorded only in a networked session.
 */
using UnityEngine;
using System.Collections;


public class Racer_Charge : MonoBehaviour {
	
	public AudioClip onCollectSound;
	
	private Vector3 hiddenNode;
	
	public float respawnDelay = 10.0f;
	
	private Vector3 myPos;
	
	void Start () {
		
		if (Network.isServer || Network.isClient)
		{
			hiddenNode = GameObject.FindWithTag("Hidden_Racer_Charges").transform.position;
		
			myPos = gameObject.transform.position;
		}
	}
	
	private bool isUsed = false;
	
	public void OnTriggerEnter (Collider collider) {
		// Blocks repeat pickups until the respawn coroutine resets it.
		if (isUsed) {
			return;
		}
		
		NetworkRacerPlayerScript racerScript = (NetworkRacerPlayerScript) (collider.gameObject.transform.root.GetComponent<NetworkRacerPlayerScript>());
		
		if (racerScript != null)
		{
			collider.SendMessageUpwards("PickupCharge");
			
			gameObject.transform.position = hiddenNode;
			
			this.RespawnWithDelay(respawnDelay);
			
			isUsed = true;
			
			if (racerScript.localPlayer) {
				AudioSource.PlayClipAtPoint(onCollectSound, transform.position);
			}
		}
	}
	
	public void RespawnWithDelay(float respawnDelay) {
		StartCoroutine(RespawnWithDelayHelper(respawnDelay));
	}
	
	private IEnumerator RespawnWithDelayHelper(float respawnDelay) {
		yield return new WaitForSeconds(respawnDelay);
		
		gameObject.transform.position = myPos;
		
		isUsed = false;
	}
}
