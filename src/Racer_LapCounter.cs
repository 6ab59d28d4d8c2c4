/*
 * Counts a racer's laps by checking that checkpoints are hit in order from 1 to maxNumCP and then
 * wrap back to 1, and raises a wrong-way flag every frame. Checkpoint triggers call
 * CheckpointCounter and SetCurrCPDirection. Only a local counter changes the lap count, reports it
 * to playerNode and sends it to other peers through RPC_SyncLaps. Start must run before
 * LateUpdate, because it finds the car's reference children and the GUI script and sets the first
 * direction from the team's starting checkpoint.
 */
using UnityEngine;

public class Racer_LapCounter : MonoBehaviour 
{

	public int numLapsCompleted;
	public int maxLevel = 10; // max level actually
	private int maxNumOfLaps; // to get to max level, you must finish max num of laps(so level = max num laps + 1)
	public int maxNumCP = 3;

	private int currCP;
	private int prevCP;

	private int currState;

	private Transform centerOfMass;
	private Transform dummy_backOfCar;

	private Vector3 currentCPDirection;

	private Racer_GUIScript myGUIscript;


	// if this is connected to a playerNode, "Levelup" findable on it
	public NetworkPlayerNode playerNode;

	// to determine if we're actually a local primitive player (those that exist only in our space)
	public bool isLocalCounter;


	public void Start()
	{
		// With maxLevel 10, laps are capped at 9, so the level reported as laps + 1 tops out at
		// 10.
		maxNumOfLaps = maxLevel -1;
		
		centerOfMass = transform.Find("CenterOfMass").transform;
		dummy_backOfCar = transform.Find("dummy_backOfCar").transform;
	  
		NetworkRacerPlayerScript racerNetworkScript = gameObject.GetComponent<NetworkRacerPlayerScript>();
		
		GameObject firstCheckPoint;
		if(racerNetworkScript.GetTeam() == Team.Red)
		{
			firstCheckPoint = GameObject.Find("Checkpoint1_Red_Start");		   
		}
		else
		{
			firstCheckPoint = GameObject.Find("Checkpoint1_Blue_Start");
		}
	   
		currentCPDirection = FindStartingCPDirection(firstCheckPoint);
	   myGUIscript = gameObject.GetComponent<Racer_GUIScript>();
	}

	public void CheckpointCounter(int checkpointType)
	{
		currCP = checkpointType;

		if (currState == 0)
		{
			// Example with maxNumCP 3 and prevCP starting at 0: hits on 1, 2 and 3 only move
			// prevCP forward, and the next hit on 1 completes a lap.
			if (prevCP == maxNumCP && currCP == 1)
			{
				prevCP = 1;

				if(isLocalCounter)
				{
					int preUpdateLaps = numLapsCompleted;

					numLapsCompleted++;
					if (numLapsCompleted >= maxNumOfLaps)
					{
						numLapsCompleted = maxNumOfLaps;
					}

					// The second argument is the change in laps, which is 0 once the cap has been
					// reached.
					if(playerNode != null)
						playerNode.TrackLevel(numLapsCompleted + 1, numLapsCompleted - preUpdateLaps);

					//Sync lap count
					networkView.RPC("RPC_SyncLaps", RPCMode.Others, new object[] { numLapsCompleted });
				}
			}
			else if (prevCP == currCP - 1)
			{
				prevCP = currCP;
			}
			else
			{
				currState = 1; //missed checkpoint
			}
		}
		else if (currState == 1)
		{
			// In the missed state, no lap can count until the racer repeats the last checkpoint,
			// hits the next one or wraps to 1. The hit is then handled again in state 0.
			if (currCP == prevCP || prevCP == (currCP - 1) || (prevCP == maxNumCP && currCP == 1))
			{
				currState = 0;
				CheckpointCounter(checkpointType);
			}
		}
	}

	[RPC]	void RPC_SyncLaps(int lapNum)
	{
		numLapsCompleted = lapNum;
	}

	public void LoseLapsOnDeath(int numLost)
	{
		if(isLocalCounter)
		{
			int preUpdateLaps = numLapsCompleted;

			numLapsCompleted -= numLost;
			if (numLapsCompleted < 0)
				numLapsCompleted = 0;

			if(playerNode != null)
				playerNode.TrackLevel(numLapsCompleted + 1, numLapsCompleted - preUpdateLaps);

			//Sync lap count
			networkView.RPC("RPC_SyncLaps", RPCMode.Others, new object[] { numLapsCompleted });
		}

		//Reset checkpoint counter
		currCP = 0;
		// With prevCP at 0, the next hit on checkpoint 1 counts as in order but does not complete
		// a lap.
		prevCP = 0;
		currState = 0;
	}

	public int GetNumLaps()
	{
		return numLapsCompleted;
	}

	public void SetCurrCPDirection(Vector3 dir)
	{
		currentCPDirection = dir;
	}

	public void LateUpdate()// Wrong way indication
	{
		Vector3 orientation = centerOfMass.position - dummy_backOfCar.position;
		orientation.y = 0;
		orientation = orientation.normalized;

		// 0.707 is about cos 45°, so heading within roughly 45 degrees of the reversed checkpoint
		// direction shows the wrong-way warning.
		float wrongNormal = Vector3.Dot(-1 * currentCPDirection, orientation);
		if ((wrongNormal >= 0.707) && (wrongNormal <= 1))
		{
			myGUIscript.isWrongway = true;
		}
		else
		{
			myGUIscript.isWrongway = false;
		}
	}

	public Vector3 FindStartingCPDirection(GameObject startCP)
	{
		// The direction points from the checkpoint to its "normal" child and is flattened onto the
		// ground plane.
		Transform cpNormalDir = startCP.transform.Find("normal");
		Vector3 cpDir = cpNormalDir.position - startCP.transform.position;
		cpDir.y = 0;
		cpDir = cpDir.normalized;

		return cpDir;
	}
}
