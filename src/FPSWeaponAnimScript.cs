/*
 * Plays one weapon's legacy Animation clips ("idle", "running", "jump" and "shoot") and records
 * the last one started in currentAnim, so callers can skip repeats. Idle and running loop. Shoot
 * plays once on layer 1, blended only over the upperBodyJoint subtree, so it overlays the looping
 * base clip. Disabling stops all clips and hides the child renderers, while enabling shows them
 * and returns to idle.
 */
using UnityEngine;

public class FPSWeaponAnimScript : MonoBehaviour {
	
	public AnimState currentAnim;

	public NetworkFPSPlayerScript.Weapon myWeapon;
	public Transform upperBodyJoint;
	
	public enum AnimState {
		Idle,
		Shoot,
		Running,
		Jump
	}
	
	
	
	public void Start () {
		
		
		animation["idle"].wrapMode = WrapMode.Loop;
		animation["idle"].speed = .5f;
		PlayIdle();
		currentAnim = AnimState.Idle;
	
		
		animation["running"].speed = 3;
		animation["running"].wrapMode = WrapMode.Loop; 
	}
	
	public void DisableAnim() {
		animation.Stop();
		Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) {
			r.enabled = false;
		}
		
	}
	
	public void EnableAnim() {
		PlayIdle();
		currentAnim = AnimState.Idle;
		
		Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) {
			r.enabled = true;
		}
		
	}

	public void PlayIdle() {
		
		animation.CrossFade("idle");
		currentAnim = AnimState.Idle;
		
	}
	
	public void PlayRunning () {
		animation.CrossFade("running");
		currentAnim = AnimState.Running;
	}
	
	
	public void PlayJump() {
		animation.CrossFade("jump");
		currentAnim = AnimState.Jump;
	
	}
	
	public void PlayShoot () {
		animation["shoot"].weight = 1.0f;
		animation["shoot"].wrapMode = WrapMode.Once;
		animation["shoot"].layer = 1;
		animation["shoot"].blendMode = AnimationBlendMode.Blend;
		animation["shoot"].AddMixingTransform(upperBodyJoint);
		animation["shoot"].enabled = true; 
		animation.CrossFade("shoot");
		currentAnim = AnimState.Shoot;
		
		
	}
	
	
}
