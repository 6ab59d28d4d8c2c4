using UnityEngine;

public class Racer_Checkpoint : MonoBehaviour 
{

	//this is the set component in the inspector which will show up as a 
	//drop down menu. It contains all the teams we want to be used for
	public Team CheckpointTeam;
	public int CheckpointType;

	//when the top collider of a racer of this checkpoint's team enters, count the checkpoint
	//on its lap counter and pass on the direction this checkpoint faces
	public void OnTriggerEnter(Collider collision)
	{
		GameObject sparkingTopCollider = collision.gameObject;
	
		// Only the collider named Collider_Top counts, so the car's other colliders do not
		// register the checkpoint again.
		if(sparkingTopCollider.name == "Collider_Top")
		{

			NetworkRacerPlayerScript networkRacerPlayerScript = sparkingTopCollider.transform.root.GetComponentInChildren<NetworkRacerPlayerScript>();
			if(networkRacerPlayerScript)
			{
				// Checkpoints of the other team are ignored.
				if(networkRacerPlayerScript.GetTeam() == CheckpointTeam)
				{
					Racer_LapCounter player_LapCounter = networkRacerPlayerScript.gameObject.GetComponent<Racer_LapCounter>();
					if(player_LapCounter)
					{
						player_LapCounter.CheckpointCounter(CheckpointType);

						Transform normalDir = transform.Find("normal");
						// Needs a child named "normal". The direction is flattened to the XZ plane
						// to match the heading compared in Racer_LapCounter.LateUpdate.
						Vector3 checkpointDir = normalDir.position - transform.position;
						checkpointDir.y = 0;
						checkpointDir = checkpointDir.normalized;

						player_LapCounter.SetCurrCPDirection(checkpointDir);
					}
				}
			}
		}
	}
}
