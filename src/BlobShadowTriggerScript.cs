using UnityEngine;

/*
 * This script is attached to a trigger box collider.
 * When the player comes in contact with the trigger box,
 * this will tell all the blob shadows it should no longer
 * respond to raycasters that hit our layers. This will
 * make the blob shadow disappear
 */
public class BlobShadowTriggerScript : MonoBehaviour {
	
	public void OnTriggerStay (Collider other)
	{
		// Uses the root object so a hit on any child collider reaches every projector on the whole
		// car.
		GameObject player = other.gameObject.transform.root.gameObject;
		Projector[] projectors = player.GetComponentsInChildren<Projector>();
		
		foreach (Projector projector in projectors)
		{
			if (projector){
				// turn off all layers responding to raycasts
				int ignoreLayers = 524288;
				// Inverting the single-bit mask sets every layer except that one bit as ignored,
				// so the projector only lands on the one remaining layer while the player stays
				// inside.
				ignoreLayers = ~ignoreLayers;
				projector.ignoreLayers = ignoreLayers;
			}
		}
	}
	
	public void OnTriggerExit (Collider other)
	{
		GameObject player = other.gameObject.transform.root.gameObject;
		Projector[] projectors = player.GetComponentsInChildren<Projector>();
		
		foreach (Projector projector in projectors)
		{
			if (projector){
				// turn on all layers responding to raycasts
				int ignoreLayers = (1 << 8);
				ignoreLayers = ~ignoreLayers;
				projector.ignoreLayers = ignoreLayers;
			}
		}
	}
}
