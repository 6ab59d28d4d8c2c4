/*
 * Base behaviour for a networked player object, which subclasses extend through its virtual hooks.
 * When the network instantiates it, the owning peer marks it local and registers it with its
 * player node. That peer then sends its name, team and node link to the other peers by RPC. The
 * other peers disable their remote parts and ask the owner for its name. OnDeath builds kill
 * messages from the damage dealer's node. When the attacker is local, it reports a same-team or
 * enemy kill to the attacker's script.
 */
using UnityEngine;

[RequireComponent(typeof(DamageReceiver))]
public class NetworkPlayerScript : MonoBehaviour{

	public bool localPlayer;
	public DamageReceiver hp;
	protected NetworkPlayerNode playerNode;
	Team team;
	/// <summary>
	/// Passed to the attacker's OnKilledObject on death; subclasses set both through
	/// SetKillableObjectType.
	/// </summary>
	KillableObjectType sameTeam;
	KillableObjectType enemyTeam;
	protected NetworkFlyUpText messsageTextManager;
	public Transform cameraLocation;
	public string thisName = "Bugged name";
	public bool usingChat;
	
	void Awake(){
	hp= GetComponent<DamageReceiver>();
	}
	
	public Team GetTeam(){
		return team;
		}
	
	public NetworkPlayerNode GetPlayerNode(){
	return playerNode;
	}
	
	public Transform GetTransform(){
	return transform;
	}
	
	public Transform GetCameraTransform(){
	return cameraLocation;
	}
	
	public virtual void OnKilledObject(KillableObjectType type){

	}
	
	protected void SetKillableObjectType(KillableObjectType sameTeam,KillableObjectType enemyTeam){
	this.sameTeam=sameTeam;
	this.enemyTeam=enemyTeam;
	}
	
	public virtual string GetKilledMessage(){
		return "killed";
	}
	
	public virtual void OnDeath(DamageReceiverComponent.DamageInfo damageInfo){
	print("NetworkPlayerScript OnDeath Called");
	NetworkPlayerNode attacker = damageInfo.damageDealer;
		if (attacker != null){
			// These two messages are posted only by the victim's own peer: a bar line for others
			// and a centre line for the victim.
			if (localPlayer){
						messsageTextManager.RequestMessageBarText(
						attacker.playerName+" "+GetKilledMessage()+" "+thisName,
						Color.white,NetworkFlyUpText.MessageType.AnyoneKilledEvent,
						NetworkFlyUpText.FlyUpTextMode.Others);
						
						messsageTextManager.RequestCenterMessageText(
						attacker.playerName+" "+GetKilledMessage()+" you",
						Color.white,NetworkFlyUpText.MessageType.YouAreKilledEvent,
						NetworkFlyUpText.FlyUpTextMode.Self);
						}
			if (attacker.playerScript!= null){
			// The kill is credited only on the attacker's own peer. The team comparison picks
			// enemyTeam or sameTeam.
			if (attacker.playerScript.localPlayer){
						messsageTextManager.RequestCenterMessageText(
						"You "+GetKilledMessage()+" "+thisName,
						Color.white,NetworkFlyUpText.MessageType.YouKilledSomeoneEvent,
						NetworkFlyUpText.FlyUpTextMode.Self);
						if (attacker.GetTeam()!=GetTeam()) {
							attacker.playerScript.OnKilledObject(enemyTeam);
							}
							else{
							attacker.playerScript.OnKilledObject(sameTeam);
							}
						}
					}
				}
			else if (localPlayer){
			messsageTextManager.RequestMessageBarText(thisName+" has died "
			,Color.white,NetworkFlyUpText.MessageType.AnyoneKilledEvent,NetworkFlyUpText.FlyUpTextMode.Others);
			}
		
	}
	
	void OnNetworkInstantiate(NetworkMessageInfo msg){
	NetworkPlayerConnectionInfo connectionInfo;
	connectionInfo = (NetworkPlayerConnectionInfo)
	HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
	
	if (networkView.isMine){
		localPlayer=true;
		
		// The scene object named LevelCamera is destroyed once the local player exists.
		Destroy(GameObject.Find("LevelCamera"));
		
		
		
		playerNode=connectionInfo.GetNetworkPlayerNode(Network.player);
		thisName = playerNode.playerName;
		
		// The owner hides its own name plate, while remote copies keep theirs and fill it through
		// SetName.
		gameObject.transform.Find("NamePlate").gameObject.SetActiveRecursively(false);
		
		networkView.RPC("SetName", RPCMode.Others, thisName);
		
		
		if (playerNode==null){
				Debug.LogError("Error getting playerNode");
				}
		

		
		team = playerNode.GetTeam();
		playerNode.playerScript=this;
		SetPlayerColor();
		// The team travels as a bool: true becomes Red on receivers, and anything else becomes
		// Blue.
		networkView.RPC("RPC_SetTeamForRemotePlayers",RPCMode.Others,team==Team.Red);
		networkView.RPC("RPC_SetPlayerScriptForPlayerNode",RPCMode.Others,Network.player);
		Network_RespawnableObject respawnCode = GetComponent<Network_RespawnableObject>();
		if (respawnCode!=null){
			// For example, a Red team gives the suffix "Red".
			respawnCode.SetSpawnPointSuffix(team.ToString());
			}
		
			
		SetLocalPlayerForComponents();
		
		}
	else {
		// This name holds until the owner answers AskName. Integer Random.Range excludes 10, so it
		// reads Remote1 to Remote9.
		thisName="Remote"+Random.Range(1,10);
		name= name+thisName;
			print("networkplayerscript instantiated by "+msg.sender);
		
		DisableRemoteComponents();
		// The owning peer replies with SetName aimed only at this asker.
		networkView.RPC("AskName",networkView.viewID.owner,
		                Network.player);
		}
	// Both branches need this manager, because OnDeath posts messages on every peer.
	messsageTextManager = (NetworkFlyUpText) HelperFunctions.FindObjectOfType<NetworkFlyUpText>();

		PlayerScriptStartup();
	}
	
	public virtual void PlayerScriptStartup(){
	
	}
	
	public virtual void SetLocalPlayerForComponents(){
	
	}
	
	public virtual void DisableRemoteComponents(){
	
	}
	
	public virtual string GetPlayerNamePlateData(){
		return "";
	}
	
	public virtual void OnUsingChat(){
		usingChat=true;
		}
	
	public virtual void OnNotUsingChat(){
		usingChat=false;
		}
	
	[RPC]
	void SetName(string name){
		thisName=name;
		NamePlate thisPlate = (NamePlate) gameObject.transform.Find("NamePlate").GetComponent<NamePlate>();
		if (thisPlate!=null){
			thisPlate.SetText(thisName);
			}
		}
		
	[RPC]
	void AskName(NetworkPlayer asker){
		networkView.RPC("SetName",asker,thisName);
	}
	
	
	[RPC]
	void RPC_SetTeamForRemotePlayers(bool isRed){
		// Remote copies copy the team into the missile target, the minimap blip and the plate
		// colour so they match the owner.
		if (isRed){
				team = Team.Red;
			}
			else {
				team=Team.Blue;
				}
		Racer_Missile_Target missileTarget = ((Racer_Missile_Target) gameObject.GetComponent<Racer_Missile_Target>());
		if (missileTarget!=null){
			missileTarget.targetTeam=team;
			}
			
		MiniMapElement miniMapBlip = ((MiniMapElement) gameObject.GetComponent<MiniMapElement>());
		if (miniMapBlip != null){
			miniMapBlip.team=team;
			}
			
		NamePlate thisName = (NamePlate)	gameObject.transform.Find("NamePlate").GetComponent<NamePlate>();
		if (thisName!=null){
			if (isRed){
				thisName.SetColor(Color.red);
			}
			else{
			thisName.SetColor(Color.blue);
				}
			}
		
		SetPlayerColor();
		}
	
	[RPC]
	void RPC_SetPlayerScriptForPlayerNode(NetworkPlayer ownerOfScript){
		NetworkPlayerConnectionInfo connectionInfo;
		connectionInfo = (NetworkPlayerConnectionInfo)
		HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
		// This links the owner's node on this peer to this remote copy, so OnDeath can reach
		// attacker.playerScript here.
		playerNode=connectionInfo.GetNetworkPlayerNode(ownerOfScript);
		playerNode.playerScript=this;
		}
		
	void SetPlayerColor(){
	SetPlayerModelColorScript colorScript = transform.GetComponentInChildren<SetPlayerModelColorScript>();
		if (colorScript!=null){
			print ("found colorscript, in GameObject called "+gameObject.name);
			// The colour script decides the model colour from this player object.
			colorScript.SetColorBasedOnMode(gameObject);
			}
		else{
		print("colorScript not found");
		}
	}
	}
