using UnityEngine;
using System.Collections;

//has the capability to respawn on a collision or by calling the "respawn" function itself
//also has the capability to respawn based off of an RPC call
[RequireComponent(typeof(NetworkView))]
public class Network_RespawnableObject : MonoBehaviour
{
	public string respawnPointName = "Spawnpoint";
	public float deathDelay = 0.1f;
	public float respawnDelay = 2;
	public enum RespawnReason
	{
		GameStart, NoHP, HitRespawnCollision, DebugKill
	}
	
	private string spawnPointSuffix = "";
	
	private Renderer[] myRenderers;
	private bool[] wasEnabled;
	
	// Use this for initialization
	void Start () 
	{
		myRenderers = gameObject.GetComponentsInChildren<Renderer>();
		wasEnabled = new bool[myRenderers.Length];
	}
	
	public void SetSpawnPointSuffix(string suffix)
	{
		spawnPointSuffix = suffix;
	}
	
	/// <summary>
	/// Owner: moves itself after deathDelay. Other peers: hide its renderers until respawnDelay
	/// ends so the jump is not seen.
	/// </summary>
	private IEnumerator RespawnDelayHelper(float respawnDelay, RespawnReason reason, bool destroyedController)
	{
		yield return new WaitForSeconds(deathDelay);
		if(networkView.isMine)
			NetworkRespawn(reason.ToString() );
		else
		{
			for(int x = 0; x < myRenderers.Length; x++)
			{
				// Saves each renderer's state so ones already hidden stay hidden afterwards.
				wasEnabled[x] = myRenderers[x].enabled;
				if(myRenderers[x].enabled)
					myRenderers[x].enabled = false;
			}
		}
		yield return new WaitForSeconds(respawnDelay);
		//after respawning, re-enable all renderers without
		//overwriting the last time they were enabled
		//(in case the card is not visible when you get the card)
		if(!networkView.isMine)
		{
			for(int x = 0; x < myRenderers.Length; x++)
			{
				myRenderers[x].enabled = wasEnabled[x];
			}
		}
		// Complete is raised locally and sent to the others, so every peer gets OnRespawnComplete.
		RPC_RespawnComplete();
		networkView.RPC("RPC_RespawnComplete", RPCMode.Others);
	}
	
	public void Respawn(RespawnReason reason)
	{
		bool destroyedController = false;
		// Started is raised locally and sent to the others.
		RPC_RespawnStarted();
		networkView.RPC("RPC_RespawnStarted", RPCMode.Others);
		StartCoroutine(RespawnDelayHelper(respawnDelay, reason, destroyedController));
	}
	
	[RPC]
	void RPC_RespawnStarted()
	{
		SendMessage("OnRespawnStarted", SendMessageOptions.DontRequireReceiver);
	}
	
	[RPC]
	void RPC_RespawnComplete()
	{
		SendMessage("OnRespawnComplete", SendMessageOptions.DontRequireReceiver);
	}

	public void NetworkRespawn(string reason)
	{		
		// Tag for the spawn points, such as "Spawnpoint_" plus the suffix; with no suffix it ends
		// in the underscore.
		string pntName = respawnPointName + "_" + spawnPointSuffix;

		NetworkRacerPlayerScript _racerScript = gameObject.GetComponent<NetworkRacerPlayerScript>() as NetworkRacerPlayerScript;
		if(_racerScript)
		{
			// A racer has its own respawn point and ignores the tag.
			Transform _respawnTransform = _racerScript.GetMyRespawnTransform();

			transform.position = _respawnTransform.position;
			transform.rotation = _respawnTransform.rotation;

			print("myRespawnPoint");
			print(_respawnTransform.position);
		}
		else
		{
			GameObject[] _respawnPoints = GameObject.FindGameObjectsWithTag(pntName);
			
			// Picks a random tagged point; if none has the tag, indexing the empty array throws.
			Transform _newSpawnTransform = _respawnPoints[Random.Range (0, _respawnPoints.Length)].transform;
			transform.position = _newSpawnTransform.position;
			transform.rotation = _newSpawnTransform.rotation;
		}


		print ("respawning");
		SendMessage("OnRespawn", SendMessageOptions.DontRequireReceiver);
	}
}
