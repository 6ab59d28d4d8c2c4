using UnityEngine;

/// <summary>
/// Base weapon: fire rate, ammo and a hit-scan shot from the muzzle whose damage falls from
/// GetDamagePerShot at the muzzle to GetDamageAtMaxRange at range. A local soldier's weapon fires
/// from the player's fire input.
/// </summary>
public class Network_Weapon : MonoBehaviour
{
	public float damage = 10f;
	public float damageAtMaxRange = 5f;
	public float range = 100f;
	public float timeBetweenShots = 0.2f;

	public bool isInfiniteAmmo = false;
	public int ammo = 30;
	public int premiumAmmo = 60;

	public bool localPlayer = false;
	public bool displayGUI = false;

	// the shot starts here and follows its forward; this weapon's own transform when not set
	public Transform muzzle;
	public AudioClip fireSound;

	protected NetworkPlayerNode playerNode;

	private int bulletsLeft;
	private bool wasReset = false;
	private float damageMultiplier = 1f;
	private float lastShotTime = -1000f;

	private NetworkFPSPlayerScript fpsPlayer;
	private FPSAnimationControllerScript fpsAnimScript;

	void Start()
	{
		if (!wasReset)
		{
			Reset(false);
		}

		// A soldier's weapon sits under its camera; a passenger's root is the car, so the parents
		// are walked rather than taking the root.
		for (Transform t = transform; t != null; t = t.parent)
		{
			fpsPlayer = t.GetComponent<NetworkFPSPlayerScript>();
			if (fpsPlayer != null)
			{
				fpsAnimScript = t.GetComponent<FPSAnimationControllerScript>();
				break;
			}
		}
	}

	void Update()
	{
		if (localPlayer && fpsPlayer != null && Input.GetButton("Fire1"))
		{
			if (TryFire() && fpsAnimScript != null)
			{
				fpsAnimScript.FPSTryPlayShoot();
			}
		}
	}

	public void SetNetworkPlayerNode(NetworkPlayerNode node)
	{
		playerNode = node;
	}

	public void Fire()
	{
		TryFire();
	}

	/// <summary>
	/// Shoots once if the time between shots has passed and ammo is left; returns whether it shot.
	/// </summary>
	private bool TryFire()
	{
		if (Time.time - lastShotTime < timeBetweenShots)
		{
			return false;
		}
		if (!isInfiniteAmmo && bulletsLeft <= 0)
		{
			return false;
		}

		lastShotTime = Time.time;
		if (!isInfiniteAmmo)
		{
			bulletsLeft--;
		}

		if (fireSound)
		{
			AudioSource.PlayClipAtPoint(fireSound, transform.position);
		}

		TryFireOneShot();
		return true;
	}

	/// <summary>
	/// Hit-scan: the first solid collider on the line from the muzzle up to range that is not part
	/// of the shooter gets ReceiveDamage. Example: damage 10, 5 at range 100, a hit at 50 with
	/// multiplier 2 deals 15.
	/// </summary>
	protected virtual void TryFireOneShot()
	{
		Transform from = muzzle != null ? muzzle : transform;
		Vector3 direction = from.forward;
		Vector3 start = from.position;
		float travelled = 0f;
		Transform myRoot = transform.root;

		// Triggers and the shooter's own colliders are passed through, a few at most.
		for (int i = 0; i < 8 && travelled < range; i++)
		{
			RaycastHit hit;
			if (!Physics.Linecast(start, start + direction * (range - travelled), out hit))
			{
				return;
			}

			if (hit.collider.isTrigger || hit.collider.transform.root == myRoot)
			{
				float skip = hit.distance + 0.01f;
				travelled += skip;
				start += direction * skip;
				continue;
			}

			float distance = travelled + hit.distance;
			float shotDamage = Mathf.Lerp(GetDamagePerShot(), GetDamageAtMaxRange(), Mathf.Clamp01(distance / range)) * damageMultiplier;
			DamageReceiverComponent.DamageInfo info = new DamageReceiverComponent.DamageInfo(shotDamage, playerNode);
			hit.collider.gameObject.SendMessage("ReceiveDamage", info, SendMessageOptions.DontRequireReceiver);
			return;
		}
	}

	public virtual float GetDamagePerShot()
	{
		return damage;
	}

	public virtual float GetDamageAtMaxRange()
	{
		return damageAtMaxRange;
	}

	public int GetBulletsLeft()
	{
		return bulletsLeft;
	}

	/// <summary>
	/// Refills the weapon, with premiumAmmo when premium, and lets it fire at once.
	/// </summary>
	public void Reset(bool makePremium)
	{
		bulletsLeft = makePremium ? premiumAmmo : ammo;
		lastShotTime = -1000f;
		wasReset = true;
	}

	public void SetDamageMultiplier(float multiplier)
	{
		damageMultiplier = multiplier;
	}

	public void ResetDamageMultiplier()
	{
		damageMultiplier = 1f;
	}

	public float GetDamageMultiplier()
	{
		return damageMultiplier;
	}
}
