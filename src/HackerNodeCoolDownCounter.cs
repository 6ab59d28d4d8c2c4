/*
 * Pairs one node id, fixed at construction, with a cool-down time that starts at zero and changes
 * only through SetTime.
 */
using UnityEngine;

public class HackerNodeCoolDownCounter{
	float coolDownTime;
	int nodeId = -1;

	public HackerNodeCoolDownCounter(int id){
		nodeId = id;
		coolDownTime = 0f;
	}

	public int GetNodeId(){
		return nodeId;
	}

	public void SetTime(float _time){
		coolDownTime = _time;
	}

	public float GetTime(){
		return coolDownTime;
	}


}
