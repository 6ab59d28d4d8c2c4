/*
 * Drives one racer car on every peer: one set of setup steps readies the owner's copy (driving,
 * lap counting, item hotkeys, missile launcher), and another turns the copy down on every other
 * peer. Update does nothing until all players are ready. On the first ready frame it applies the
 * respawn shield once, and after that it polls the suicide and item keys each frame. Passenger and
 * shield state is sent with RPCs to RPCMode.All, so each peer keeps its own copy of the passenger
 * list, isCarFull and the shield graphic. When the owning driver dies, every passenger is killed
 * before the list is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * This script handles networking messages/calls
 * related to the racer player. This script is 
 * instantiated after the network instantiates
 * the player prefab.
 */
public class NetworkRacerPlayerScript : NetworkPlayerScript, ICanBeTurretTargeted {
	
	/// <summary>
	/// Cached in PlayerScriptStartup; ApplyShield relies on it being set.
	/// </summary>
	private DamageReceiver damageReceiver;
	/// <summary>
	/// Assigned by DisableRemoteComponents (disabled) or SetLocalPlayerForComponents (enabled).
	/// ApplyBoost, GetCurrentSpeed, GetMaxSpeed and TopSpeed dereference it, so one of those setup
	/// methods must run first.
	/// </summary>
	private CSharpCarScript carScript;
	
	// used to modify car performance for a driver/passenger combo
	public float speedRatioForPremium = 0.33f;
	
	public Transform turretTargetTransform;
	
	public GameObject racerMissileLauncherPrefab;	
	public int smokingCarHealth = 30;
	
	/// <summary>
	/// Set only on the owner's copy, by AddWeapons(true); it stays null on remote copies, so
	/// ShootMissile does nothing there.
	/// </summary>
	private Racer_MissileLauncher missileLauncher;
	
	public GameObject myRespawnGameObject;
	
	public int levelsLostOnDeath = 3;
	
	public bool isCarFull = false;
	
	/// <summary>
	/// Filled and emptied only through the broadcast RPCs below, so each peer's list is updated by
	/// the same calls.
	/// </summary>
	private List<NetworkPlayerNode> passengerList = new List<NetworkPlayerNode>();
	
	public float respawnShieldDuration = 5.0f;
	
	/// <summary>
	/// When this stays null, GetLevel returns 1 and the name plate falls back to the base class
	/// text.
	/// </summary>
	private Racer_LapCounter lapCounter;
	
	/// <summary>
	/// One-shot latch, so OnRespawnComplete runs on the first frame where all players are ready and
	/// never again from Update.
	/// </summary>
	private bool wasGameStarted = false;
	
	private LockCursorScript cursorLockScript;
	
	public Transform shield;
	
	private RacerAnimationControllerScript racerAnimScript;
	
	private Network_ItemManager itemManager;
	
	public void Start() {
		// True only on the peer that owns this car, so only the owner records its spawn pose.
		if (networkView.isMine)
		{
			// because respawn points aren't tied to a rigidbody, they don't always work;
			// If a respawn is entered into one of the player prefabs, store the player's spawn
			// location as a gameobject at that location
			myRespawnGameObject.transform.position = gameObject.transform.position;
			myRespawnGameObject.transform.rotation = gameObject.transform.rotation;
		}
		
		// shield starts off disabled
		shield.renderer.enabled = false;
		
		// The passenger RPCs call PlayPassengerGun on this, so they depend on Start having run on
		// the receiving peer.
		racerAnimScript = gameObject.GetComponentInChildren<RacerAnimationControllerScript>();
	}
	
	public Transform GetMyRespawnTransform() {
		return myRespawnGameObject.transform;
	}
	
	public void Update() {
		
		// Until every player is ready, no shield is applied and the suicide and item keys are
		// ignored.
		if (!NetworkMainGameStart.isAllPlayersReady) return;
		
		if (!wasGameStarted) {
			// The game was started while this player was already alive
			OnRespawnComplete();
			wasGameStarted = true;
		}
		
		CheckForSuicide();
		CheckForItemHotkeys();
	}
	
	public Transform TurretTargetTransform() {
		return turretTargetTransform;
	}
	
	public Team TurretTargetTeam() {
		return GetTeam();	
	}
	
	
	
	
	/// <summary>
	/// Runs for both local and remote copies, so every peer shows a launcher. Only the local copy
	/// gets the localPlayer flag, the player node and the stored missileLauncher reference. Both of
	/// the car's colliders go on the launcher's ignore list.
	/// </summary>
	private void AddWeapons(bool islocalPlayer) {
		
		
		GameObject weaponsOnPlayer = transform.Find("Weapons").gameObject;
		
		if (weaponsOnPlayer == null) print("noo weapons parent for racer");
		
		// Spawned at the world origin and parented afterwards; the local transform reset at the
		// end snaps it onto the Weapons pivot.
		GameObject spawnedRacerMissileLauncher = (GameObject) Instantiate(racerMissileLauncherPrefab, Vector3.zero, Quaternion.identity);
		spawnedRacerMissileLauncher.transform.parent = weaponsOnPlayer.transform;
		
		Racer_MissileLauncher player_rap = spawnedRacerMissileLauncher.GetComponent<Racer_MissileLauncher>();
		
		if (islocalPlayer)
		{
			// only the player needs to know about ammo, networked missiles do NOT find out about their target!
			player_rap.localPlayer = islocalPlayer;
			
			player_rap.SetNetworkPlayerNode(playerNode);
			
			missileLauncher = player_rap;
		}
		
		Transform playerTopCollider = transform.Find("Collider_Top");
		Transform playerBottomCollider = transform.Find("Collider_Bottom");
		player_rap.ignoreColliderList.Add(playerTopCollider.gameObject.collider);
		player_rap.ignoreColliderList.Add(playerBottomCollider.gameObject.collider);
		
		// After reparenting, these three lines zero the local offset and rotation and set unit
		// scale, so the launcher sits exactly at the Weapons child's origin.
		spawnedRacerMissileLauncher.transform.localPosition = Vector3.zero;
		spawnedRacerMissileLauncher.transform.localRotation = Quaternion.identity;
		spawnedRacerMissileLauncher.transform.localScale = Vector3.one;
		
	}

	/// <summary>
	/// Sets up a copy owned by another peer. Its camera object is deactivated, its driving script
	/// is disabled, a launcher is added without local flags, and the lap counter is cached but not
	/// marked local.
	/// </summary>
	public override void DisableRemoteComponents()
	{
		
		Transform tempChild = transform.Find("Main_Camera");
		tempChild.gameObject.active = false;
		
		
		carScript = (CSharpCarScript)GetComponent<CSharpCarScript>();
		carScript.enabled = false;
		
		this.AddWeapons(false);
		
		lapCounter = (Racer_LapCounter)GetComponent<Racer_LapCounter>();
		
	}
	
	/// <summary>
	/// Sets up the owner's copy. It binds the damage giver and lap counter to this player's node,
	/// enables driving, and finds the item manager; only this path sets cursorLockScript and
	/// itemManager.
	/// </summary>
	public override void SetLocalPlayerForComponents()
	{
		
		Racer_DamageGiver dg = this.GetComponent<Racer_DamageGiver>();
		dg.SetNetworkPlayerNode(playerNode);
		
		carScript = (CSharpCarScript)GetComponent<CSharpCarScript>();
		carScript.enabled = true;
		
		this.AddWeapons(true);
		
		MiniMapElement minimapElement = gameObject.GetComponent<MiniMapElement>();
		
		if (minimapElement != null)
		{
			// The minimap element is optional; when it is present, it takes this player's team
			// before being marked as the local player.
			minimapElement.team = this.GetTeam();
			minimapElement.SetAsLocalPlayer();
		}

		cursorLockScript = (LockCursorScript) GetComponent<LockCursorScript>();
		
		lapCounter = (Racer_LapCounter)GetComponent<Racer_LapCounter>();
		// Only the owner's counter is flagged local and given the node; remote copies keep the
		// component unflagged.
		lapCounter.isLocalCounter = true;
		lapCounter.playerNode = this.playerNode;
		
		// Found only here, so CheckForItemHotkeys stays inert on remote copies, where this remains
		// null.
		itemManager = HelperFunctions.FindObjectOfType<Network_ItemManager>();
		
	}
	
	public override void PlayerScriptStartup(){
		
		damageReceiver = (DamageReceiver)GetComponent(typeof(DamageReceiver));
		this.SetKillableObjectType(KillableObjectType.FriendlyRacer, KillableObjectType.EnemyRacer);
		
		// note that racers need this script in its own gameobject
		Racer_Missile_Target missileTarget = gameObject.GetComponent<Racer_Missile_Target>();
		// The missile target takes this player's team.
		missileTarget.targetTeam = GetTeam();
		
	}
	
	
	
	
	
	
	/// <summary>
	/// No RPC is sent; the boost only happens when this is called on the owner's peer.
	/// </summary>
	public void ApplyBoost(float force, float duration){
		if (localPlayer == true)
			carScript.UseBoostItem(force, duration);
	}
	
	/// <summary>
	/// Broadcast so that any peer can request it; only the copy where localPlayer is true actually
	/// boosts the car.
	/// </summary>
	public void ApplyPassengerBoost(float force, float duration){
		networkView.RPC("RPC_ApplyPassengerBoost", RPCMode.All, force, duration);
	}
	
	[RPC]
	private void RPC_ApplyPassengerBoost(float force, float duration){
		if (localPlayer == true)
			carScript.UseBoostItem(force, duration);
	}
	
	/// <summary>
	/// Invincibility is applied only on the owner, and the shield graphic is broadcast to all peers
	/// for the same duration. A call on a non-owner peer does nothing.
	/// </summary>
	public void ApplyShield(float duration){
		
		if (localPlayer)
		{
			damageReceiver.ApplyInvincibilityShield(duration);
			networkView.RPC("RPC_EnableShieldGraphic", RPCMode.All, duration);
		}
		
	}
	
	[RPC]
	public void RPC_EnableShieldGraphic(float duration) {
		shield.renderer.enabled = true;
		// Invoke looks the method up by name after duration seconds, so renaming
		// DisableShieldGraphic breaks the hide silently.
		Invoke("DisableShieldGraphic", duration);
	}
	
	public void DisableShieldGraphic() {
		shield.renderer.enabled = false;
	}
	
	public void ShootMissile(){
		if (missileLauncher != null){
			missileLauncher.FireRacerMissile();
		}
	}
	
	public float GetCurrentSpeed() {
		return carScript.GetCurrentSpeed();
	}
	
	public float GetMaxSpeed() {
		return carScript.topSpeed;
	}
	
	
	/// <summary>
	/// Cleared while chat is in use and restored when chat ends, so typing K in chat does not kill
	/// the car.
	/// </summary>
	private bool allowSuicide = true;
	public int itemIDMappedToQ = 29231;
	public int itemIDMappedToE = 7651;
	public int itemIDMappedToSpace = 31802;
	
	/// <summary>
	/// Pressing K on the owner's copy sets health to 0 through the damage receiver, using an empty
	/// DamageInfo.
	/// </summary>
	public void CheckForSuicide(){
		if (localPlayer){
			if (allowSuicide)
			{
				if (Input.GetKeyDown(KeyCode.K)){
					DamageReceiver damageReceiver = gameObject.GetComponent<DamageReceiver>();
					if (damageReceiver){
						DamageReceiverComponent.DamageInfo damageInfo = new DamageReceiverComponent.DamageInfo();
						damageReceiver.SetHealth(0, damageInfo);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Each key passes its mapped item ID to the item manager. Several keys pressed in the same
	/// frame each try their own item.
	/// </summary>
	public void CheckForItemHotkeys(){
		if (localPlayer){
			if (itemManager != null)
			{
				if (Input.GetKeyDown(KeyCode.Q)){
					itemManager.UseItemIfExists(itemIDMappedToQ);
				}
				if (Input.GetKeyDown(KeyCode.E)){
					itemManager.UseItemIfExists(itemIDMappedToE);
				}
				if (Input.GetKeyDown(KeyCode.Space)){
					itemManager.UseItemIfExists(itemIDMappedToSpace);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Each of the three enemy types adds one kill. Any other type, friendly ones included, leaves
	/// the stats unchanged.
	/// </summary>
	public override void OnKilledObject(KillableObjectType type){
		switch (type)
		{
		case KillableObjectType.EnemyFPS :
			// update game stat
			playerNode.AddKill();
			break;
		case KillableObjectType.EnemyRacer :
			// update game stat
			playerNode.AddKill();
			break;
		case KillableObjectType.EnemyPuzzle :
			// update game stat
			playerNode.AddKill();
			break;
		}
	}	
	
	
	/// <summary>
	/// Shields the car for respawnShieldDuration, 5 seconds by default. On the owner, calling
	/// OnNotUsingChat re-enables driving, hides the cursor and allows suicide again.
	/// </summary>
	private void OnRespawnComplete() {
		
		ApplyShield(respawnShieldDuration);
		if (localPlayer)
			OnNotUsingChat();
	}
	
	/// <summary>
	/// Only the owner kills passengers, records the death and loses laps, with levelsLostOnDeath at
	/// 3 by default. base.OnDeath runs on every peer.
	/// </summary>
	public override void OnDeath(DamageReceiverComponent.DamageInfo damageInfo) {		
	
		if (localPlayer) 
		{
			NetworkFPSPlayerScript passenger = null;
			print("Racer's OnDeath. We has " + passengerList.Count);
			foreach(NetworkPlayerNode node in passengerList)
			{
				print("Passenger is: " + node);
				print("Passenger name is: " + node.playerName);
				print("Passenger Script is: " + node.playerScript);
				// A passenger whose script is not a NetworkFPSPlayerScript is logged and skipped
				// instead of killed.
				passenger = node.playerScript as NetworkFPSPlayerScript;
				if (passenger != null)
				{
					print("Killing passenger " + passenger.gameObject.name);
					passenger.DeathFromCar();
				}
				else
				{
					print("passenger FPSPlayer script is null!!!");
				}
			}
			
			// Cleared only after the loop, so the list is walked in full before the broadcast
			// empties it.
			RemoveAllPassengers();
			
			playerNode.AddDeath();
			
			if (lapCounter)
				lapCounter.LoseLapsOnDeath(levelsLostOnDeath);
		}
		
		base.OnDeath(damageInfo);
	}
	
	
	// store passenger info for when driver is killed; passengers will be killed at same time
	public void AddPassenger (NetworkPlayerNode fpsPlayer)
	{
		// Only the NetworkPlayer is sent; each receiving peer looks up its own matching node.
		networkView.RPC("RPC_AddPassenger", RPCMode.All, fpsPlayer.networkPlayer);
	}
	
	public void RemoveAllPassengers() {
		networkView.RPC("RPC_RemoveAllPassengers", RPCMode.All);
	}
	
	[RPC]
	private void RPC_AddPassenger(NetworkPlayer fpsPlayer)
	{
		// add this guy to our list of passengers
		
		NetworkPlayerConnectionInfo playerManager = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
		
		NetworkPlayerNode passengerNode = playerManager.GetNetworkPlayerNode(fpsPlayer);
		
		// The list does not check for duplicates, so adding the same player twice stores them
		// twice.
		passengerList.Add(passengerNode);
		
		
		print("Adding passenger " + passengerNode.playerName);
		
		// Set true on any add, whatever the list's count.
		isCarFull = true;
		
		racerAnimScript.PlayPassengerGun(true);
		
		PassengerTurretControlScript turretControl = gameObject.GetComponentInChildren<PassengerTurretControlScript>();
		
		// The turret is enabled and bound to the passenger's transform and its PlayerCamera child,
		// which it then follows every LateUpdate.
		turretControl.enabled = true;
		Transform passengerTransform = passengerNode.playerScript.GetTransform();
		Transform passengerCamera = passengerTransform.Find("PlayerCamera");
		turretControl.SetFPSplayer(passengerTransform, passengerCamera);
	}
	
	/// <summary>
	/// Does the same state reset as RPC_ClearIsCarFull: it empties the list, clears isCarFull,
	/// stops the passenger gun and disables the turret.
	/// </summary>
	[RPC]
	private void RPC_RemoveAllPassengers() {
		passengerList.Clear();
		
		print("Removing all passengers");
		
		isCarFull = false;
		
		racerAnimScript.PlayPassengerGun(false);
		
		PassengerTurretControlScript turretControl = gameObject.GetComponentInChildren<PassengerTurretControlScript>();
		
		// Resetting before disabling returns the turret to the identity rotation rather than
		// leaving it at its last aimed angle.
		turretControl.ResetTurretRotation();
		turretControl.enabled = false;
	}
	
	public void ClearIsCarFull() {
		networkView.RPC("RPC_ClearIsCarFull", RPCMode.All);
	}
	
	[RPC]
	private void RPC_ClearIsCarFull() {
		print("clearing car " + gameObject.name);
		isCarFull = false;
		passengerList.Clear();
		
		print("Removing all passengers");
		
		racerAnimScript.PlayPassengerGun(false);
		
		PassengerTurretControlScript turretControl = gameObject.GetComponentInChildren<PassengerTurretControlScript>();
		
		turretControl.ResetTurretRotation();
		turretControl.enabled = false;
	}
	
	/// <summary>
	/// The lap count is zero-based, so 0 laps gives level 1 and 2 laps give level 3.
	/// </summary>
	public int GetLevel() {
		if (lapCounter != null)
			return lapCounter.GetNumLaps()+1;
		else
			return 1; // paintball has no levels
	}
	
	public override string GetPlayerNamePlateData() {
		
		if (lapCounter != null)
		{
			// if the car has a lap counter, we want to display the number of laps rather than health
			return GetLevel().ToString();
		}
		else
		{
			return base.GetPlayerNamePlateData();
		}
	}
	
	/// <summary>
	/// Disables driving and suicide while chat is open; OnNotUsingChat reverses each step. The null
	/// checks cover remote copies, where cursorLockScript is never assigned.
	/// </summary>
	public override void OnUsingChat() {
		base.OnUsingChat();
		
		if (cursorLockScript != null) {
			cursorLockScript.ShowCursorForChat();
		}
		
		if (carScript != null) {
			carScript.enabled = false;
		}
		
		allowSuicide = false;
	}
	
	public override void OnNotUsingChat() {
		base.OnNotUsingChat();
		
		if (cursorLockScript != null) {
			cursorLockScript.HideCursorForChat();
		}
		
		if (carScript != null) {
			carScript.enabled = true;
		}
		
		allowSuicide = true;
	}
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// Measured from the rigidbody's velocity, independent of carScript.GetCurrentSpeed.
	/// </summary>
	public float Speed {
		
		get {
			return rigidbody.velocity.magnitude;
		}
	}
	
	public float TopSpeed {
		get {
			return carScript.topSpeed;
		}
	}
	
	/// <summary>
	/// A fixed value, whatever the driver's input.
	/// </summary>
	public float Throttle {
		
		get {
			return 0.8f;
		}
	}
	
}
