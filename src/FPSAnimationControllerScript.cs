/*
 * Shows one child weapon animation at a time and drives its idle, running and shoot clips,
 * mirroring each change to the other peers. Every public call first plays the animation locally
 * and then sends the matching RPC to the others, whose handler replays it on their copy.
 * myWeaponAnimScript is the current weapon and is shared by all these calls; switching to a weapon
 * disables every other weapon's animation and renderers.
 */
using UnityEngine;

public class FPSAnimationControllerScript : MonoBehaviour {
	public FPSWeaponAnimScript myWeaponAnimScript;
	public FPSWeaponAnimScript[] myWeaponAnimScripts;
	NetworkFPSPlayerScript myFPSscript;
	
	
	void Start () {
		myFPSscript = gameObject.GetComponent<NetworkFPSPlayerScript>();
		
		//get our fps weapon anim script
		myWeaponAnimScripts = gameObject.GetComponentsInChildren<FPSWeaponAnimScript>();
		// Starts with the pistol active; the animation script assigned in the inspector must not be
		// null, because it is disabled first.
		foreach (FPSWeaponAnimScript w in myWeaponAnimScripts) {
			if (w.myWeapon == NetworkFPSPlayerScript.Weapon.Pistol) {
				myWeaponAnimScript.DisableAnim();
				myWeaponAnimScript = w;
				myWeaponAnimScript.EnableAnim();
			} else {
				w.DisableAnim();
			}
		}
		
		
		
		
		//hide our model if local player
		if (myFPSscript.localPlayer) {
			// For the local player every renderer under the child named "Model" is turned off, and
			// only on this machine.
			Transform modelObj = transform.Find("Model");
			Renderer[] modelRenderers = modelObj.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in modelRenderers){
				r.enabled = false;
			}
		}
	}
	
	public void SetWeapon(int weaponIndex) {
		SetWeapon_NoRPC(weaponIndex);
		networkView.RPC("RPC_SetWeapon", RPCMode.Others, weaponIndex);
	}
	
	/// <summary>
	/// The index is cast to the Weapon enum and the children are fetched again on each call. If no
	/// child matches, every weapon is disabled and myWeaponAnimScript keeps pointing at the old
	/// one.
	/// </summary>
	public void SetWeapon_NoRPC(int weaponIndex) {
		NetworkFPSPlayerScript.Weapon w = (NetworkFPSPlayerScript.Weapon)weaponIndex;
		
		myWeaponAnimScripts = gameObject.GetComponentsInChildren<FPSWeaponAnimScript>();
		foreach (FPSWeaponAnimScript weapon in myWeaponAnimScripts) {
			if (weapon.myWeapon == w) {
				myWeaponAnimScript.DisableAnim();
				myWeaponAnimScript = weapon;
				myWeaponAnimScript.EnableAnim();
			} else {
				weapon.DisableAnim();
			}
		}
	}
	
	
	
	[RPC]
	void RPC_SetWeapon(int weaponIndex) {
		SetWeapon_NoRPC(weaponIndex);
	}
	
	/// <summary>
	/// The state check means an RPC goes out only when the animation actually changes, not on every
	/// call while idle.
	/// </summary>
	public void TryPlayIdle() {
		
		//play idle
		if (myWeaponAnimScript.currentAnim != FPSWeaponAnimScript.AnimState.Idle) {	
			myWeaponAnimScript.PlayIdle();
			networkView.RPC("RPC_PlayIdle", RPCMode.Others);
		}
		
	}
	
	public void TryPlayRunning () {
		if (myWeaponAnimScript.currentAnim != FPSWeaponAnimScript.AnimState.Running) {
			myWeaponAnimScript.PlayRunning();
			networkView.RPC("RPC_PlayRunning", RPCMode.Others);
		}
	}
	public void TryPlayJump () {
		myWeaponAnimScript.PlayIdle();
		networkView.RPC("RPC_PlayIdle", RPCMode.Others);
	}
	/// <summary>
	/// There is no state check here, so each shot replays the clip and sends one RPC.
	/// </summary>
	public void FPSTryPlayShoot() {
		myWeaponAnimScript.PlayShoot();
		networkView.RPC("RPC_PlayShoot", RPCMode.Others);
	}
	
	
	[RPC]
	void RPC_PlayIdle () {
		myWeaponAnimScript.PlayIdle();
	}
	
	[RPC]
	void RPC_PlayRunning() {
		myWeaponAnimScript.PlayRunning();
	}
	
	[RPC]
	void RPC_PlayJump() {
		myWeaponAnimScript.PlayJump();
		
	}
	[RPC]
	void RPC_PlayShoot() {
		myWeaponAnimScript.PlayShoot();
	}
}
