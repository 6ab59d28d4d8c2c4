using UnityEngine;
using System.Collections.Generic;

public class Racer_MissileLauncher : Network_Weapon
{
	public Rigidbody projectile;		// projectile fired by this weapon

	public float initialSpeed = 20f;	// initial speed of projectile fired

	public string[] targetableTagNames;	// which tags possible targets have

	public bool verbose;

	public float targetSearchRangeLimit = 75f;		// furthest range to search for targets

	private List<Racer_Missile_Target> allTargets = new List<Racer_Missile_Target>();	// list of all possible targets in scene


	public float waitTimeBeforePopulatingTargetList = 5f;		// time before targets are acquired

	public List<Collider> ignoreColliderList = new List<Collider>();		// list of colliders to ignore when the projectile goes off

	public float shootFOVPreference = 45f;		// cone in-front of this projectiles position. relative to owner of projectile.

	public float multiplierForFOVPreference = 2f;	// multiplier applied to target's weighting when they aren't inside FOV preference



	// Use this for initialization
	void Awake ()
	{	
		// Targets are collected only once, after this delay; objects tagged after that are never
		// added, and destroyed ones are skipped when firing.
		Invoke("PopulateTargetList", waitTimeBeforePopulatingTargetList);
	}


	/// <summary>
	/// Public entry point that runs the base Fire path, which ends up in TryFireOneShot.
	/// </summary>
	public void FireRacerMissile()
	{
		VerbosePrint("firing Racer Missile ");
		Fire();
	}

	public void VerbosePrint(string str)
	{
		if(verbose)
			print(str);
	}

	// find our targets
	void PopulateTargetList()
	{
		// Each tag's matches are added, so an object found under two tags is added twice.
		for(int i=0; i < targetableTagNames.Length; i++)
		{
			// get all objects with a targetable tag
			GameObject[] objectArray = GameObject.FindGameObjectsWithTag(targetableTagNames[i]);

			// find target script on each one, and add to list
			foreach(GameObject obj in objectArray)
			{
				Racer_Missile_Target targetPtr = obj.GetComponent<Racer_Missile_Target>();
				if(targetPtr != null)
				{
					allTargets.Add(targetPtr);
				}
				else 
					Debug.LogError(obj.name + " was tagged as a " + targetableTagNames[i] + " without haveing a Racer_Missile_Target script");
			}	
		}
	}
	/*
	 * Checks to see if top of missile
	 * launcher can see the target
	 */
	bool CanSeeTarget(Transform ourPos, Transform target)
	{
		RaycastHit hit = new RaycastHit();
		// Linecast stops at the first collider on the line. If it hits nothing at all, the target
		// counts as not visible.
		if(Physics.Linecast(ourPos.position, target.position, out hit))
	   	{	
			// always make sure target found is the target you're looking at
			if(hit.transform == target)
			{
	       		return true;// this is the target, we could see it!
			}

			// Needs at least two entries in targetableTagNames. Hitting an object tagged with
			// entry 1 does not block the view.
			if(hit.transform.CompareTag(targetableTagNames[1])) // if we hit a terrain or something, don't sweat it
				return true;

			// Hitting anything whose root carries tag entry 0 also counts as visible, even when it
			// is another target in the way.
			if(hit.transform.root.gameObject.CompareTag(targetableTagNames[0])) // if we hit anything with a missile target script
				return true;


			VerbosePrint("Couldn't see target " + target.gameObject.name + ". we hit " + hit.transform.gameObject.name + "instead");
		}

		return false;
	}

	protected override void TryFireOneShot()	
	{
		// get launch position
		Transform launchPosition = transform.Find("launchPosition");

		// find team of player, in case we need to ignore team stuff
		Team myTeam = Team.None;
		if(playerNode != null)
			myTeam = playerNode.GetTeam();

		/*
		 * Look for best target to hone in on
		 */
		Transform bestTarget = null;			// best target, null or found
		// Never compared on the first candidate, because bestTarget == null accepts that one
		// outright.
		float bestDist = targetSearchRangeLimit + 100;		// some big dist
		foreach(Racer_Missile_Target target in allTargets)
		{
			// is target null("destroyed") or without a location? skip
			if(target == null)
				continue;
			if(target.targetLocation == null)
				continue;

			// if ignoring teams, always consider the target
			bool considerTarget = false;
			if(target.ignoreTeamConsideration)
				considerTarget = true;
			else
			{
				// if we do care about teams, only consider targets that are neither on the NONE team nor on our team
				if(target.targetTeam != Team.None && target.targetTeam != myTeam)
					considerTarget = true;
			}
			if(!considerTarget)
			{
				VerbosePrint("didn't add target because it wasn't on the right team of the shooter = " + myTeam + " which was " + target.targetTeam );
				continue;
			}

			// 1. find distance between our missile and target
			float dist = Vector3.Distance(launchPosition.position, target.targetLocation.position);

			// 2. if near, line recast to check if we can hit.
			// if we can't hit, but are close, we shouldn't have one deciding factor, so only weight
			// against it
			if(dist <= targetSearchRangeLimit)
			{
				// Lower weighted distance wins: dist * targetPreferenceMultiplier, doubled by
				// default when outside the FOV cone. With multiplier 1, a 30 m target at 60°
				// weighs 60, so a 50 m target straight ahead wins.
				if(CanSeeTarget(launchPosition, target.targetLocation))
				{
					// 3. add targetPreferenceMutiplier to distance(shorter is better)
					dist *= target.targetPreferenceMultiplier;

					// 4. If point is in our field of view(prefer a target "in-front" of us), and not
					// in our current darting cone, add more on top
					
					// find missiles forward vector
					Vector3 missileForward = transform.TransformDirection(Vector3.forward);

					// get direction to point
					Vector3 directionToTarget = target.targetLocation.position - launchPosition.position;
					// The angle uses this launcher's forward, while distance and direction are
					// measured from launchPosition.
					float angle = Vector3.Angle(missileForward, directionToTarget);

					// if the angle is too big, bump up weighted distance
					if(angle >= shootFOVPreference)
					{
						dist *= multiplierForFOVPreference;
					}
			
					if(bestTarget == null || dist < bestDist)
					{
						bestTarget = target.targetLocation;
						bestDist = dist;
					}
				}
				else
				{
					VerbosePrint("didn't add target because couldn't see target");
				}
			}
			else
			{
				VerbosePrint("didn't add target because it was too far away");
			}
		}
		/*
		 * Instantiate projectile
		 */
		Rigidbody bulletInstance = Network.Instantiate(projectile, launchPosition.position, launchPosition.rotation, 0) as Rigidbody;
		// The projectile prefab must carry a Network_AreaEffectDamageDealer.
		Network_AreaEffectDamageDealer damageDealer = bulletInstance.GetComponent<Network_AreaEffectDamageDealer>();

		// Sets damage of damage dealer
		damageDealer.damageWhenHit = GetDamagePerShot();

		// always ignore these guys
		damageDealer.IgnoreColliders(ignoreColliderList);

		// setup data so we may command damage to be dealt correctly
		damageDealer.SetNetworkPlayerNode(playerNode);

		// if we found a target, look at target, fly towards it
		if(bestTarget != null)
		{
			Vector3 dirToBestTarget = bestTarget.position - launchPosition.position;
			bulletInstance.velocity = dirToBestTarget.normalized * initialSpeed;
			VerbosePrint("found best target");
		}
		// fly straight
		else
		{
			// No target found: fly along launchPosition's local forward at initialSpeed.
			bulletInstance.velocity = launchPosition.TransformDirection( new Vector3(0, 0, initialSpeed));
			VerbosePrint("couldn't find best target");
		}
	}
}
