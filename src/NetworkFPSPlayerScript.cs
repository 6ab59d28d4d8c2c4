/*
 * Runs a networked first-person player: weapon instances, a charge glow, passenger visibility, a
 * float level rating, speed and damage boosts, collider removal during respawn, and input lock
 * while chatting. Most state changes are applied on this peer first, then sent to other peers by
 * networkView RPCs that call the same local method. Weapons are instantiated only for the local
 * player, and SwitchWeaponInternal activates the entry whose index matches the Weapon value and
 * caches it as currentNetworkWeapon, which boosts, chat and ammo queries then use.
 * OnRespawnStarted destroys the CharacterController after saving its shape, and OnRespawnComplete
 * rebuilds it from those saved values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkFPSPlayerScript : NetworkPlayerScript, ICanBeTurretTargeted {
	
	
	/// <summary>
	/// Values 0 to 3 are mapped by GetWeaponIndexFromWeapon to positions in weaponPrefabs and
	/// weapons, so the prefab order must follow this enum.
	/// </summary>
	public enum Weapon{
		Pistol = 0,
		AssaultRifle,
		RocketLauncher,
		Sniper
	};
	
	public GameObject[] weaponPrefabs;
	public float weaponSwitchDelay = 1f;
	/// <summary>
	/// Filled only for the local player. Remote copies keep it empty, so SwitchWeaponInternal
	/// activates nothing there and currentNetworkWeapon stays null.
	/// </summary>
	private List<GameObject> weapons = new List<GameObject>();
	/// <summary>
	/// Changed only when SwitchWeaponInternal finds an instance at the matching index.
	/// </summary>
	private Weapon currentWeapon = Weapon.Pistol;
	public Transform turretTargetTransform;
	/// <summary>
	/// True while a delayed switch is waiting, and read only to keep overlapping requests from
	/// playing the switch sound again.
	/// </summary>
	private bool switchingWeapons = false;
	private FPS_PickMeUpScript pickMeUpScript;
	private FPS_Walker_CS fps_walker;
	private Network_Weapon currentNetworkWeapon;
	public bool onElevator = false;
	public bool hasCharge = false;
	
	public int ratingRequiredForPremium = 6;
	
	private Transform racerTunnelTransform;
	private DamageReceiver damageReceiver;
	
	public bool isPassenger = false;
	
	private MouseLook[] mouseLookScripts;
	private LockCursorScript cursorLockScript;
	
	public AudioClip switchWeaponSound;
	
	public float levelGainedForKillingEnemyFPS = 2.0f;
	public float levelGainedForKillingEnemyRacer = 2.0f;
	public float levelGainedForKillingEnemyPuzzle = 2.0f;
	public float levelGainedForKillingEnemyTurret = 1.0f;
	public float levelLossOnDeath = 3f;
	/// <summary>
	/// Holds fractional progress, and GetLevel truncates it, so 3.9 shows as level 3.
	/// IncrementRating and LevelLossOnDeath keep it between 1 and levelCap.
	/// </summary>
	public float levelInFloat = 1.0f;
	public float levelCap = 10.0f;
	/// <summary>
	/// The current boost factor, reapplied to each weapon on every switch so a boost carries across
	/// weapon changes.
	/// </summary>
	public float damageMultiplier = 1f;
	
	public float passengerSpeedBoostForce = 1.5f; // boost given to passengers for speed boost, to compensate for not sprinting
	public float passengerSpeedBoostDuration = 1.5f; // duration of passenger speed boost
	
	private JumpPadScript jumpPad;
	
	/// <summary>
	/// Starts at 3, then local setup replaces it with a positive sensitivityX found among the
	/// MouseLook components.
	/// </summary>
	private float currentSensitivity = 3.0f;
	
	public AudioClip endSpeedBoostSound;
	public AudioClip endDamageBoostSound;
	private FPSAnimationControllerScript myAnimScript;
	
	public int GetLevel(){
		return (int) levelInFloat;
	}
	public bool HasCharge(){
		return hasCharge;
	}
	/// <summary>
	/// Applies the change here first, then sends it to the other peers as 1 or 0. RPC_SetHasCharge
	/// turns that int back into a bool.
	/// </summary>
	public void SetHasCharge(bool myCharge){
		NoRPC_SetHasCharge(myCharge);
		if(myCharge){
			networkView.RPC("RPC_SetHasCharge", RPCMode.Others, 1);
		}else{
			networkView.RPC("RPC_SetHasCharge", RPCMode.Others, 0);
		}
	}
	[RPC]
	private void RPC_SetHasCharge(int myChargeInt){
		bool myChg;
		if(myChargeInt == 0) myChg = false;
		else myChg = true;
		NoRPC_SetHasCharge(myChg);
	}
	/// <summary>
	/// Recolors the model with the charge flag and turns glow on or off for every weapon graphic
	/// under PlayerCamera/Weapons. It runs on every peer so that all of them show the charge.
	/// </summary>
	private void NoRPC_SetHasCharge(bool myCharge){
		hasCharge = myCharge;
		if(myCharge){
			Transform myModel = gameObject.transform.Find("Model");
			gameObject.GetComponent<SetPlayerModelColorScript>().SetPlayerModelColor(GetTeam(), myModel, true);
			WeaponModelGraphicsScript[] myWeapons = transform.Find("PlayerCamera/Weapons").GetComponentsInChildren<WeaponModelGraphicsScript>();
			foreach(WeaponModelGraphicsScript w in myWeapons){
				w.EnableGlow();
			}
		}else{
			Transform myModel = gameObject.transform.Find("Model");
			gameObject.GetComponent<SetPlayerModelColorScript>().SetPlayerModelColor(GetTeam(), myModel, false);
			WeaponModelGraphicsScript[] myWeapons = transform.Find("PlayerCamera/Weapons").GetComponentsInChildren<WeaponModelGraphicsScript>();
			foreach(WeaponModelGraphicsScript w in myWeapons){
				w.DisableGlow();
			}
		}
	}
	
	public Weapon GetCurrentWeaponEnum(){
		return currentWeapon;
	}
	/// <summary>
	/// Returns -1 for infinite ammo. It needs currentNetworkWeapon to be set, which only a
	/// successful switch does.
	/// </summary>
	public int GetAmmoCount(){
		if(currentNetworkWeapon.isInfiniteAmmo){
			return -1;
		}else return currentNetworkWeapon.GetBulletsLeft();
	}
	
	/// <summary>
	/// Only the remote copies also set the Network_FPSRigidbody flag. This call sets just the field
	/// on this copy.
	/// </summary>
	public void OnElevator(bool isOn){
		onElevator = isOn;
		networkView.RPC("RPCOnElevator", RPCMode.Others, onElevator);
	}
	[RPC]
	private void RPCOnElevator(bool isOn){
		Network_FPSRigidbody rb = gameObject.GetComponent<Network_FPSRigidbody>();
		rb.onElevator = isOn;
		onElevator = isOn;
	}
	
	/// <summary>
	/// Used for copies owned by other peers. It turns off the camera, crosshair, walker and mouse
	/// look so that only the owner's input drives them. AddAllWeapons(false) creates no weapons but
	/// still runs a switch.
	/// </summary>
	public override void DisableRemoteComponents() {
		transform.Find("PlayerCamera").gameObject.active = false;
		transform.Find("PlayerCamera/FPS_Crosshair").GetComponent<FPS_Crosshair>().enabled = false;
		fps_walker = GetComponent<FPS_Walker_CS>();
		fps_walker.enabled = false;
		MouseLook mouseLookScript = GetComponent<MouseLook>();
		mouseLookScript.enabled = false;
		AddAllWeapons(false);
	}
	
	/// <summary>
	/// Local setup builds the weapon instances and caches the pick-up, walker, mouse-look and
	/// cursor-lock components that the chat, boost and sensitivity methods rely on.
	/// </summary>
	public override void SetLocalPlayerForComponents() {
		AddAllWeapons(true);
		GameObject pickMeUpGameObject = transform.Find("PickMeUp_Collider").gameObject;
		pickMeUpScript = pickMeUpGameObject.GetComponent<FPS_PickMeUpScript>();
		fps_walker = GetComponent<FPS_Walker_CS>();
		MiniMapElement myMinimapElementComponent = gameObject.GetComponent<MiniMapElement>();
		if(myMinimapElementComponent != null){
			myMinimapElementComponent.team = GetTeam();
			myMinimapElementComponent.SetAsLocalPlayer();
		}
		mouseLookScripts = GetComponentsInChildren<MouseLook>();
		// When several MouseLook components have a positive sensitivityX, the last one found wins.
		foreach(MouseLook m in mouseLookScripts){
			if(m.sensitivityX > 0f){
				currentSensitivity = m.sensitivityX;
			}
		}
		cursorLockScript = GetComponent<LockCursorScript>();
	}
	
	/// <summary>
	/// The new multiplier replaces the old one rather than stacking with it. The reset is scheduled
	/// by name with Invoke, which is why a parameterless overload exists.
	/// </summary>
	public void ApplyDamageBoost(float damageMultiplier, float duration){
		this.damageMultiplier = damageMultiplier;
		if(currentNetworkWeapon != null){
			currentNetworkWeapon.SetDamageMultiplier(damageMultiplier);
		}
		
		Invoke("ResetDamageBoost", duration);
	}
	
	/// <summary>
	/// Passing true skips the end sound during respawn. The sound plays only when a weapon is
	/// cached.
	/// </summary>
	private void ResetDamageBoost(bool onRespawn){
		damageMultiplier = 1f;
		if(currentNetworkWeapon != null){
			currentNetworkWeapon.ResetDamageMultiplier();
			if(!onRespawn){
				AudioSource.PlayClipAtPoint(endDamageBoostSound, transform.position);
			}
		}
	}
	
	/// <summary>
	/// Invoke can only call methods without arguments, so this overload passes false.
	/// </summary>
	private void ResetDamageBoost(){
		ResetDamageBoost(false);
	}
	
	/// <summary>
	/// Non-passengers scale the walker speed and schedule StopSpeedBoost. Passengers instead give
	/// the racer under the same root the fixed passenger force and duration, and the arguments are
	/// ignored.
	/// </summary>
	public void ApplySpeedBoost(float speedMultiplier, float duration){
		if(!isPassenger){
			fps_walker.IncreaseSpeedMultiplier(speedMultiplier);
			Invoke("StopSpeedBoost", duration);
		}else{
			print("Racer Speed Boost instead of FPS speed boost!");
			//get the racer in my car
			NetworkRacerPlayerScript myRacerScript = transform.root.gameObject.GetComponentInChildren<NetworkRacerPlayerScript>();
			myRacerScript.ApplyPassengerBoost(passengerSpeedBoostForce, passengerSpeedBoostDuration);
		}
	}
	private void StopSpeedBoost(){
		fps_walker.ResetSpeedMultiplier();
		AudioSource.PlayClipAtPoint(endSpeedBoostSound, transform.position);
	}
	
	/// <summary>
	/// For the local player, each prefab is instantiated under PlayerCamera/Weapons, reset to the
	/// node's pose and tinted for the team. List order follows weaponPrefabs, so index i matches
	/// the enum. The method ends by activating currentWeapon.
	/// </summary>
	private void AddAllWeapons(bool islocalPlayer){
		GameObject myWeapons = transform.Find("PlayerCamera/Weapons").gameObject;
		if(myWeapons == null){
			print("noo!");
		}
		for(int i = 0; i < weaponPrefabs.Length; i++){
			if(islocalPlayer){
				GameObject weapInstance = Instantiate(weaponPrefabs[i], Vector3.zero, Quaternion.identity) as GameObject;
				weapInstance.transform.parent = myWeapons.transform;
				Network_Weapon netWeapon = weapInstance.GetComponent<Network_Weapon>();
				netWeapon.localPlayer = islocalPlayer;
				netWeapon.SetNetworkPlayerNode(playerNode);
				// Setting the local transform after parenting places the weapon exactly at the
				// Weapons node, whatever the world-space spawn point was.
				weapInstance.transform.localPosition = Vector3.zero;
				weapInstance.transform.localRotation = Quaternion.identity;
				weapInstance.transform.localScale = Vector3.one;
				WeaponModelGraphicsScript w = weapInstance.GetComponentInChildren<WeaponModelGraphicsScript>();
				w.SetTexture(GetTeam());
				weapons.Add(weapInstance);
			}
		}
		SwitchWeaponInternal(currentWeapon, false);
	}
	
	/// <summary>
	/// These saved CharacterController settings let ReattachCollider rebuild the same capsule after
	/// it is destroyed for a respawn.
	/// </summary>
	private bool destroyedController = false;
	private float savedHeight;
	private float savedRadius;
	private float savedSlopeLimit;
	private float savedStepOffset;
	private Vector3 savedCenter;

	/// <summary>
	/// Tunnel collisions must be ignored again whenever a new collider is created, which is why
	/// ReattachCollider calls this too.
	/// </summary>
	void Start(){
		MakeIgnoreRacerTunnelCollider();
	}
	
	/// <summary>
	/// If there is no CharacterController, nothing is saved and destroyedController stays false, so
	/// a later ReattachCollider does nothing.
	/// </summary>
	public void DestroyCollider() {
		CharacterController myCharControl = gameObject.GetComponent<CharacterController>();
		print("destroying character controller for " + gameObject.name);
		if (myCharControl) {
			savedHeight = myCharControl.height;
			savedRadius = myCharControl.radius;
			savedSlopeLimit = myCharControl.slopeLimit;
			savedStepOffset = myCharControl.stepOffset;
			savedCenter = myCharControl.center;
			destroyedController = true;
			Destroy(myCharControl);
		}
	}
	
	/// <summary>
	/// Runs on every copy. Only the local one re-enables movement, restores input through
	/// OnNotUsingChat, sets the pistol animation and hides its own body from the first-person view.
	/// </summary>
	void OnRespawnComplete(){
			ReattachCollider();
		if(localPlayer){
			gameObject.GetComponent<FPS_Walker_CS>().enabled = true;
			gameObject.GetComponent<FPS_Walker_CS>().SetAllowMovement(true);
			OnNotUsingChat();
			myAnimScript = gameObject.GetComponent<FPSAnimationControllerScript>();
			myAnimScript.SetWeapon(GetWeaponIndexFromWeapon(Weapon.Pistol));
			print("OnRespawn: hiding local FPS body");
			Transform myModel = transform.Find("Model");
			Renderer[] myRenderers = myModel.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in myRenderers){
				r.enabled = false;
			}
		}
	}

	void OnRespawnStarted() {
		DestroyCollider();
	}
	public void ReattachCollider() {
		if (destroyedController) {
			print("adding a character controller for " + gameObject.name);
			gameObject.AddComponent<CharacterController>();
			CharacterController myCharControl = gameObject.GetComponent<CharacterController>();
			myCharControl.height = savedHeight;
			myCharControl.radius = savedRadius;
			myCharControl.slopeLimit = savedSlopeLimit;
			myCharControl.stepOffset = savedStepOffset;
			myCharControl.center = savedCenter;
			destroyedController = false;
			MakeIgnoreRacerTunnelCollider();
		}
	}
	
	/// <summary>
	/// Looks up every object tagged RacerTunnel on each call, and each one needs a Collider
	/// component.
	/// </summary>
	protected void MakeIgnoreRacerTunnelCollider(){
		GameObject[] racerTunnels = GameObject.FindGameObjectsWithTag("RacerTunnel");
		
		foreach(GameObject t in racerTunnels){
			Physics.IgnoreCollision(t.transform.GetComponent<Collider>(), collider);
		}
	}

	/// <summary>
	/// The bracket keys step sensitivity down or up by 0.5, and SetSensitivity clamps the result.
	/// </summary>
	void Update() {
		if (localPlayer) {
			if (Input.GetKeyDown(KeyCode.LeftBracket)) {
				SetSensitivity(currentSensitivity - 0.5f);
			}
			if (Input.GetKeyDown(KeyCode.RightBracket)) {
				SetSensitivity(currentSensitivity + 0.5f);
			}
		}
	}
	
	/// <summary>
	/// Clamps the value to between 1 and 10, so pressing [ at 1.0 gives 0.5, which becomes 1. Both
	/// axes of every cached MouseLook are set. mouseLookScripts is filled only during local setup.
	/// </summary>
	void SetSensitivity(float sens) {
		currentSensitivity = sens;
		if (currentSensitivity < 1) {
			currentSensitivity = 1;
		}
		if (currentSensitivity > 10) {
			currentSensitivity = 10;
		}
		foreach(MouseLook m in mouseLookScripts){
			m.sensitivityX = currentSensitivity;
			m.sensitivityY = currentSensitivity;
		}
	}
	
	public void SwitchToWeapon(Weapon weaponToSwitchTo, bool makePremium) {
		StartCoroutine(SwitchWeaponWithDelay(weaponToSwitchTo, makePremium));
	}
	public void SwitchToWeapon(Weapon weaponToSwitchTo) {
		SwitchToWeapon(weaponToSwitchTo, false);
	}
	/// <summary>
	/// Each call starts its own coroutine, and the sound plays only if no switch is pending.
	/// Overlapping calls each wait, then switch in turn, so the last to finish decides the weapon.
	/// </summary>
	IEnumerator SwitchWeaponWithDelay(Weapon weapon, bool makePremium){
		if(!switchingWeapons){
			AudioSource.PlayClipAtPoint(switchWeaponSound, transform.position);
		}
		switchingWeapons = true;
		yield return new WaitForSeconds(weaponSwitchDelay);
		print ("switching weapon");
		SwitchWeaponInternal(weapon, makePremium);
		switchingWeapons = false;
	}
	
	/// <summary>
	/// Any value that is not listed falls back to index 0, the pistol.
	/// </summary>
	private int GetWeaponIndexFromWeapon(Weapon weapon){
		switch(weapon){
			case(Weapon.Pistol):
				return 0;
			case(Weapon.AssaultRifle):
				return 1;
			case(Weapon.RocketLauncher):
				return 2;
			case(Weapon.Sniper):
				return 3;
		}
		return 0;
	}
	
	/// <summary>
	/// Activates only the matching instance and deactivates the rest. It resets that weapon with
	/// the premium flag and reapplies the damage multiplier, the charge glow and passenger hiding.
	/// It returns false when the index is beyond the list, as on remote copies, and then leaves
	/// currentWeapon unchanged.
	/// </summary>
	private bool SwitchWeaponInternal(Weapon weapon, bool makePremium){
		
		int index = GetWeaponIndexFromWeapon(weapon);
		
		bool hasSwitched = false;
		for(int i = 0; i < weapons.Count; i++){
			if(i == index){
				weapons[i].SetActiveRecursively(true);
				Network_Weapon netWeapon = weapons[i].GetComponent<Network_Weapon>();
				netWeapon.Reset(makePremium);
				netWeapon.SetDamageMultiplier(damageMultiplier);
				currentNetworkWeapon = netWeapon;
				hasSwitched = true;
				WeaponModelGraphicsScript w = weapons[i].GetComponentInChildren<WeaponModelGraphicsScript>();
				if(HasCharge()){
					w.EnableGlow();
				}else w.DisableGlow();
				
				if(isPassenger){
					w.HideMyself();
				}else w.ShowMyself();
				
			}else{
				weapons[i].SetActiveRecursively(false);
			}
		}
		if(hasSwitched){
			currentWeapon = weapon;
		}
		// The local player updates the animation and hides its own body. A passenger is hidden
		// again through HideOrShowPassenger, which also tells the other peers.
		if(localPlayer){
			myAnimScript = gameObject.GetComponent<FPSAnimationControllerScript>();
			myAnimScript.SetWeapon(GetWeaponIndexFromWeapon(weapon));
			Transform myModel = transform.Find("Model");
			Renderer[] myRenderers = myModel.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in myRenderers){
				r.enabled = false;
			}
			if(isPassenger){
				HideOrShowPassenger(false);
				
			}
		}
		return hasSwitched;
	}
	
	/// <summary>
	/// Charge is dropped on every death and broadcast. Death counting and the jump-pad notice
	/// happen only on the owner, so peers do not count the death twice.
	/// </summary>
	public override void OnDeath(DamageReceiverComponent.DamageInfo damageInfo){
		base.OnDeath(damageInfo);
		if(HasCharge()){
			SetHasCharge(false);
		}if(localPlayer){
			playerNode.AddDeath();
			if(jumpPad != null){
				jumpPad.PlayerDiedWhileOnJumpPad();
			}
		}
	}
	
	/// <summary>
	/// Subtracts levelLossOnDeath with a floor of 1. For example, 4.5 minus 3 gives 1.5, so the
	/// level goes from 4 to 1 and TrackLevel gets -3. The float is broadcast so that other peers'
	/// name plates match.
	/// </summary>
	private void LevelLossOnDeath(){
		int oldLevel = GetLevel();
		levelInFloat -= levelLossOnDeath;
		if(levelInFloat <= 1.0f){
			levelInFloat = 1.0f;
		}
		networkView.RPC("RPCUpdateLevel", RPCMode.Others, levelInFloat);
		if(localPlayer){
			playerNode.TrackLevel(GetLevel(), GetLevel() - oldLevel);
		}
	}
	
	/// <summary>
	/// Level loss runs only on the owner, and other peers get it through RPCUpdateLevel. Boosts are
	/// then cleared without sound and the pistol is selected. fps_walker must already be cached.
	/// </summary>
	public void OnRespawn(){
		if(localPlayer){
			LevelLossOnDeath();
		}
		fps_walker.ResetSpeedMultiplier();
		ResetDamageBoost(true);
		SwitchWeaponInternal(Weapon.Pistol, false);
	}
	
	/// <summary>
	/// Killing an FPS, racer or puzzle enemy adds level and a kill. A turret adds level only. Other
	/// types are ignored.
	/// </summary>
	public override void OnKilledObject(KillableObjectType type){
		switch(type){
			case(KillableObjectType.EnemyFPS):
				IncrementRating(levelGainedForKillingEnemyFPS);
				playerNode.AddKill();
				break;
			case(KillableObjectType.EnemyRacer):
				IncrementRating(levelGainedForKillingEnemyRacer);
				playerNode.AddKill();
				break;
			case(KillableObjectType.EnemyPuzzle):
				IncrementRating(levelGainedForKillingEnemyPuzzle);
				playerNode.AddKill();
				break;
			case(KillableObjectType.EnemyTurret):
				IncrementRating(levelGainedForKillingEnemyTurret);
				break;
		}
	}
	
	/// <summary>
	/// Adds the amount and caps it at levelCap, so with a cap of 10, 9.0 plus 2 gives 10. The
	/// reported change is the difference of the truncated levels, here 1.
	/// </summary>
	public void IncrementRating(float numToIncr){
		int oldLevel = GetLevel();
		levelInFloat += numToIncr;
		if(levelInFloat > levelCap){
			levelInFloat = levelCap;
		}
		networkView.RPC ("RPCUpdateLevel", RPCMode.Others, levelInFloat);
		if(localPlayer){
			playerNode.TrackLevel(GetLevel(), GetLevel() - oldLevel);
		}
	}
	
	[RPC]
	private void RPCUpdateLevel(float newLevel){
		levelInFloat = newLevel;
	}
	
	/// <summary>
	/// Shows the level only once PlayerScriptStartup has cached a DamageReceiver.
	/// </summary>
	public override string GetPlayerNamePlateData(){
		if(damageReceiver != null){
			return GetLevel().ToString();
		}else return base.GetPlayerNamePlateData();
	}
	
	/// <summary>
	/// Resets state through OnRespawn, registers the friendly and enemy kill types, sets the
	/// missile target team and caches the damage receiver.
	/// </summary>
	public override void PlayerScriptStartup(){
		OnRespawn();
		SetKillableObjectType(KillableObjectType.FriendlyFPS, KillableObjectType.EnemyFPS);
		Racer_Missile_Target racerComponent = gameObject.GetComponent<Racer_Missile_Target>();
		racerComponent.targetTeam = GetTeam();
		damageReceiver = GetComponent<DamageReceiver>();
	}
	
	public Transform TurretTargetTransform()
	{
		return turretTargetTransform;
	}
	
	public Team TurretTargetTeam()
	{
		return GetTeam();
	}
	
	/// <summary>
	/// Sent with RPCMode.All, including this peer, so every copy leaves the car and sets its health
	/// to zero.
	/// </summary>
	public void DeathFromCar()
	{
		networkView.RPC("RPC_DeathFromCar", RPCMode.All);
	}
	
	[RPC]
	private void RPC_DeathFromCar()
	{
		print("DeathFromCar in NetworkFPSPlayerScript");
		GameObject pickMeUpGameObject = transform.Find("PickMeUp_Collider").gameObject;
		pickMeUpScript = pickMeUpGameObject.GetComponent<FPS_PickMeUpScript>();
		
		if(pickMeUpScript != null){
			print("FPS player getting off car");
			pickMeUpScript.GetOffCar();
		}
		if(damageReceiver != null){
			// Death is applied as zero damage with a null source.
			DamageReceiverComponent.DamageInfo myDamageInfo = new DamageReceiverComponent.DamageInfo(0f, null);
			damageReceiver.SetHealth(0, myDamageInfo);
		}
	}
	
	/// <summary>
	/// Stops the walker, mouse look and weapon while chat is open. Components that were never
	/// cached on this copy are skipped.
	/// </summary>
	public override void OnUsingChat() {
		base.OnUsingChat();
		if (cursorLockScript != null) {
			cursorLockScript.ShowCursorForChat();
		}
		if (fps_walker != null) {
			fps_walker.enabled = false;
		}
		if (mouseLookScripts != null) {
			foreach(MouseLook m in mouseLookScripts){
				m.enabled = false;
			}
		}
		if (currentNetworkWeapon != null) {
			currentNetworkWeapon.enabled = false;
		}
	}
	
	/// <summary>
	/// Reverses OnUsingChat. OnRespawnComplete also calls it to bring back input.
	/// </summary>
	public override void OnNotUsingChat() {
		base.OnNotUsingChat();
		if (cursorLockScript != null) {
			cursorLockScript.HideCursorForChat();
		}
		if (fps_walker != null) {
			fps_walker.enabled = true;
		}
		if (mouseLookScripts != null) {
			foreach(MouseLook m in mouseLookScripts){
				m.enabled = true;
			}
		}
		if (currentNetworkWeapon != null) {
			currentNetworkWeapon.enabled = true;
		}
	}
	
	/// <summary>
	/// Applies the change on this peer and sends the matching RPC to the others.
	/// </summary>
	public void HideOrShowPassenger(bool isVisible){
		if(isVisible){
			ShowPassenger();
			networkView.RPC("RPC_ShowPassenger", RPCMode.Others);
		}else{
			HidePassenger();
			networkView.RPC("RPC_HidePassenger", RPCMode.Others);
		}
	}
	
	/// <summary>
	/// Marks this copy as a passenger and hides its body and every weapon graphic.
	/// </summary>
	public void HidePassenger(){
		isPassenger = true;
		
		Renderer[] myRenderers = transform.Find("Model").GetComponentsInChildren<Renderer>();
		foreach(Renderer r in myRenderers){
			r.enabled = false;
		}
		
		WeaponModelGraphicsScript[] myWeaponGraphics = transform.Find("PlayerCamera/Weapons").GetComponentsInChildren<WeaponModelGraphicsScript>();
		foreach(WeaponModelGraphicsScript w in myWeaponGraphics){
			w.HideMyself();
		}
	}
	
	/// <summary>
	/// Shows the body on every copy, then the local player hides its own body again and restores
	/// the animation for currentWeapon. All weapon graphics are shown.
	/// </summary>
	public void ShowPassenger(){
		isPassenger = false;
		foreach(Renderer r in transform.Find("Model").GetComponentsInChildren<Renderer>()){ r.enabled = true; }
		
		if(localPlayer){
			myAnimScript = gameObject.GetComponent<FPSAnimationControllerScript>();
			myAnimScript.SetWeapon(GetWeaponIndexFromWeapon(currentWeapon));
			print("Getting off car: hiding local FPS body");
			Transform myModel = transform.Find("Model");
			Renderer[] myRenderers = myModel.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in myRenderers){
				r.enabled = false;
			}
		}
		
		WeaponModelGraphicsScript[] myWeaponGraphics = transform.Find("PlayerCamera/Weapons").GetComponentsInChildren<WeaponModelGraphicsScript>();
		foreach(WeaponModelGraphicsScript w in myWeaponGraphics){
			w.ShowMyself();
		}
	}
	
	[RPC]
	private void RPC_HidePassenger(){
		HidePassenger();
	}
	[RPC]
	private void RPC_ShowPassenger(){
		ShowPassenger();
	}
	
	/// <summary>
	/// Kept so that a death on the pad can be reported in OnDeath. SetOffJumpPad clears it.
	/// </summary>
	public void SetOnJumpPad(JumpPadScript jumpScript){
		jumpPad = jumpScript;
	}
	public void SetOffJumpPad(){
		jumpPad = null;
	}
	
	
}
