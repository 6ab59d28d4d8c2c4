using UnityEngine;
using System.Collections;

/// <summary>
/// This implementation of DamageReceiverComponent handles taking damage and spawning explosions on DEATH
/// It also handles respawning and soft being invincible
/// </summary>
public class DamageReceiver : DamageReceiverComponent {
	
	/// <summary>
	/// Never assigned here, so Detonate spawns an explosion only if something else sets it.
	/// </summary>
	private Transform explosion;
	
	public int maxHealth = 100;
	public float detonationDelay = 1.0f;
	private int hitPoints = 100;
	public bool canReceiveDamage = true;
	
	//player combat variables
	private bool invincible = false;
	private int runningShields = 0;
	public float invicibilityDurationAfterDeath = 3.0f;
	public float multiplierForSelfDamage = 0.25f;
	private int smokingCarHealth; 
	
	//linked objects
	private NetworkPlayerConnectionInfo gameSetupScript;
	private ExplosionScript explosionScript;
	private ParticleEmitter smokeEmitter;
	
	public AudioClip onDamageSound;
	
	public int sizeOfLastHealthLoss = 0; 
	
	public bool becomeInvincibleOnDeath = false; 
	public bool immuneToSelfDamage = false; 
	
	NetworkPlayerScript associatedPlayerScript; 
	
	void Start() {
		
		// Offline objects skip setup, which leaves hitPoints at 100 whatever maxHealth is.
		if (Network.isServer || Network.isClient) {
			
			//set health to max
			hitPoints = maxHealth; 
			
			gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
			explosionScript = HelperFunctions.FindObjectOfType<ExplosionScript>();

			associatedPlayerScript = gameObject.GetComponent<NetworkPlayerScript>();
				
			//if this is a racer and not another vehicle, get smokeEmitter
			NetworkRacerPlayerScript racerScript = associatedPlayerScript as NetworkRacerPlayerScript;
			if (racerScript != null) {
				smokingCarHealth = racerScript.smokingCarHealth;
				Transform smokeChild = gameObject.transform.Find("RacerSmokeTrail");
				// Racers must have a child named "RacerSmokeTrail" with a ParticleEmitter, or this
				// line throws.
				smokeEmitter = smokeChild.gameObject.GetComponent<ParticleEmitter>();
				smokeEmitter.emit = false;
			}
		}
	}

	public void OnRespawn() {
		SetHealth(maxHealth, new DamageInfo());
		
		if (becomeInvincibleOnDeath) {
		ApplyInvincibilityShield(invicibilityDurationAfterDeath);
									  
		}
	}
	
	/// <summary>
	/// Shields locally and on all other peers, and each peer runs its own timer.
	/// </summary>
	public void ApplyInvincibilityShield(float duration) {
		StartInvincibility(duration);
		networkView.RPC("StartInvincibility", RPCMode.Others, duration);
	}
	
	public bool IsInvincible() {
		return invincible;
	}
	
	/// <summary>
	/// Overlapping shields each start a coroutine, and only the last one to end clears invincible.
	/// </summary>
	[RPC]
	void StartInvincibility(float duration) {
		print("Start Invincibility, duration: " + duration);
		invincible = true;
		runningShields++;
		StartCoroutine(BeInvincible(duration));
	}
	
	IEnumerator BeInvincible(float duration) {
		yield return new WaitForSeconds(duration);
		if (--runningShields > 0) yield break;
		invincible = false;
		print("shield depleted");
		
	}
	
	public override void ReceiveDamage(DamageInfo info) {
		float hitDamage = info.damage;
		
		if (info.damageDealer != null) {
			string attackingPlayer = info.damageDealer.playerName; 
			
			//if the shot is from itself
			if (associatedPlayerScript != null && info.damageDealer.networkPlayer == associatedPlayerScript.GetPlayerNode().networkPlayer) {
				if (immuneToSelfDamage) {
					hitDamage = 0;
				} else {
					hitDamage *= multiplierForSelfDamage; //reduced damage from self hits
				}
			}
			
		}
	
		
			
		// The cast truncates toward zero, so 99.7 remaining becomes 99.
		SetHealth((int)(hitPoints - hitDamage), info);
		
		//play damage sound
		if (onDamageSound) {
			AudioSource.PlayClipAtPoint(onDamageSound, transform.position);
		}
		
	}
	
	public void ApplyHealing(int heals) {
		SetHealth(hitPoints + heals, new DamageInfo());
	}

	void Death(DamageInfo info) {
		//get name of killer (if available);
		NetworkPlayerNode killer = info.damageDealer; 
	  	
		//local death stuff
		string killerStr;
		if (killer != null) {
			killerStr = killer.playerName;
			print("Got Killed from " + killerStr);
		}
		
		//spawn explosion at player point
		Instantiate (explosionScript.deathExplosionPrefab, transform.position, transform.rotation);
		
		if (becomeInvincibleOnDeath) {
			invincible = true;
		}
		
		Network_RespawnableObject respawnScript = GetComponent<Network_RespawnableObject>();
		if (respawnScript != null) {
			respawnScript.Respawn(Network_RespawnableObject.RespawnReason.NoHP);
		}
		
		
		//send message to parent and all children
		print("sending OnDeathMessage to " + gameObject.name);
		transform.SendMessage("OnDeath", info, SendMessageOptions.DontRequireReceiver);
		foreach(Transform child in transform) {
			child.SendMessage("OnDeath", info, SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	/// <summary>
	/// Clamps to the range 0 to maxHealth, skips the update when nothing changes, and only the
	/// caller broadcasts; receivers apply the value through SetHealthNoRPC.
	/// </summary>
	public void SetHealth(int newhealth, DamageInfo info) {
		//clamp health between 0 and max health 
		if (canReceiveDamage == false) {
			return; }
		
		if (newhealth < 0) {
			newhealth = 0;
		}

		if (newhealth > maxHealth) {
			newhealth = maxHealth;
		}
		
		//don't do anyThing if HP is the same
		if (hitPoints == newhealth) {
			return;
		}
		
		//set HP to new values
		SetHealthNoRPC(newhealth, info);
		//networking
		NetworkPlayer killer = Network.player;
		if (info.damageDealer != null) {
			killer = info.damageDealer.networkPlayer; 
		}
		
		networkView.RPC("RPCUpdateHealth", RPCMode.Others, hitPoints, info.damage, killer);
		print("calling RPC update health with current HP: " + hitPoints);
		
	}
	
	void SetHealthNoRPC(int newhealth, DamageInfo info) {
		// Invincibility blocks only decreases; healing still goes through.
		if (invincible && newhealth < hitPoints) return;
		//start death protocol
		if (hitPoints > newhealth && newhealth <= 0) {
			Death(info);
		}
		
		sizeOfLastHealthLoss = hitPoints - newhealth; 
		
		hitPoints = newhealth;
		
		//if this is a racer, turn smoke on and off
		if (gameObject.GetComponent<NetworkRacerPlayerScript>() != null) {
			if (hitPoints < smokingCarHealth) {
				if (smokeEmitter.emit == false) {
					smokeEmitter.emit = true; 
				}
			} else {
				smokeEmitter.emit = false;
			}
		}
	}
	
	/// <summary>
	/// Pauses the smoke for one second, then resumes it only if health is still below the smoking
	/// level.
	/// </summary>
	public void SmokePuff() {
		smokeEmitter.emit = false;

		Invoke("EmitSmoke", 1f);
	}
	
	public void EmitSmoke() {
		if (hitPoints < smokingCarHealth) {
			smokeEmitter.emit = true; 
		}
	}
	
	[RPC]
	void RPCUpdateHealth(int newHP, float damage, NetworkPlayer player) {
		//the damage dealer's node is looked up from the NetworkPlayer passed in the RPC
		NetworkPlayerNode node = gameSetupScript.GetNetworkPlayerNode(player);
		DamageInfo info = new DamageInfo(damage, node);
		
		SetHealthNoRPC(newHP, info);
		print("RPC current HP: " + hitPoints);
	}

	/// <summary>
	/// Keeps the lost HP the same: max 100 times 1.5 gives 150, and with 60 HP the new value is 150
	/// - 100 + 60 = 110.
	/// </summary>
	public void UpgradeHealth(float multiplier) {
		int oldMaxHP = maxHealth;
		
		
		int newMaxHP = (int)(maxHealth*multiplier);
		
		
		int newRegHP = newMaxHP - oldMaxHP + hitPoints; 
		
		// RPCMode.All also runs on this peer, so the sender updates through the same path.
		networkView.RPC("RPC_UpgradeHealth", RPCMode.All, newMaxHP, newRegHP);
		
	}
	
	public void UpgradeHealth(int newMaxHP, int newRegHP) {
		networkView.RPC("RPC_UpgradeHealth", RPCMode.All, newMaxHP, newRegHP);
	}
	
	[RPC]
	void RPC_UpgradeHealth(int newMaxHP, int newRegHP) {
		maxHealth = newMaxHP;
		// This calls SetHealthNoRPC directly, so a lower value from this call can still cause
		// death.
		SetHealthNoRPC(newRegHP, new DamageInfo());
		
		print("RPC set max health=" + newMaxHP + " current HP: " + newRegHP);
		
	}

	public int GetHealth() {
		return hitPoints;
	}

	void DelayedDetonate() {
		BroadcastMessage("Detonate");
	}

	void Detonate() {
		Destroy(gameObject);
		if (explosion != null) {
		Instantiate(explosion, transform.position, transform.rotation);
		}
	}
}
