using UnityEngine;

public class BlobShadowController : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
		transform.position = transform.parent.position + Vector3.up * 8.246965f;
		// Points the shadow straight down, with its up axis along the parent's forward, so it
		// turns with the car's heading.
		transform.rotation = Quaternion.LookRotation(-Vector3.up, transform.parent.forward);
	}
}
