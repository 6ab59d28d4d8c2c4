/*
 * Runs a networked sentry turret: the server alone aims and shoots, while every peer mirrors its
 * team, level stats, owner, lock flags and active state through RPCs. Public methods change local
 * state first, then send the result to the other peers, whose RPC handlers apply it without
 * re-sending. On the server, FixedUpdate searches for the nearest enemy at most once per
 * findNewTargetDelay. It then turns toward that enemy and fires the Network_TurretGun when the
 * enemy is visible and within shootAngleDistance. An inactive turret is moved to the object tagged
 * Hidden_Racer_Charges and takes no damage; activating moves it back to its first position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Network_SentryGunAI : MonoBehaviour
{

    /// <summary>
    /// attackRange is the distance at which a visible target is shot; targettingRange is the wider
    /// distance at which a target is chosen and kept. Both are rewritten by RecalculateTurretStats
    /// and RPC_SetTurretStats.
    /// </summary>
    public float attackRange = 30.0f;
    public float targettingRange = 40.0f;

    /// <summary>
    /// Level 1 values; each level above 1 adds the matching ...IncreasePerLevel once.
    /// </summary>
    public float baseAttackRange = 30.0f;
    public float baseTargettingRange = 40.0f;

    /// <summary>
    /// Largest angle, in degrees, between the turret's forward axis and the target at which a shot
    /// is fired.
    /// </summary>
    public float shootAngleDistance = 10.0f;

    /// <summary>
    /// Used both to collect candidate targets and to decide that a line-of-sight ray reached a
    /// player.
    /// </summary>
    public string targetTagName = "GameModePlayer";
    /// <summary>
    /// Seconds FixedUpdate waits between target searches while it has no target.
    /// </summary>
    public float findNewTargetDelay = 2.0f;

    /// <summary>
    /// Slerp factor per second used when turning toward the target.
    /// </summary>
    public float rotationSpeed = 2.0f;
    /// <summary>
    /// Filled on the server; entries whose target transform is gone are removed at each search.
    /// </summary>
    private List<ICanBeTurretTargeted> possibleTargets = new List<ICanBeTurretTargeted>();
    public int numTriesToRefreshTargetList = 20; //how long till we stop seeking new targets
    public int ignoreLayerMask = 17; //17 is projectiles


    /// <summary>
    /// Null makes FixedUpdate search again; CanSeeTarget clears it when the target leaves
    /// targettingRange.
    /// </summary>
    private Transform target;

    private float timeOfLastTargetSearch;

    /// <summary>
    /// Players of this team are never chosen as targets.
    /// </summary>
    private Team teamTurretBelongsTo;

    /// <summary>
    /// Assigned only on the server in Start, so it stays null on clients and their stat and owner
    /// RPCs skip the gun.
    /// </summary>
    private Network_TurretGun turretGun;

    public DamageReceiver hp;

    private int triesToRefreshTargetList = 0; //used as a counter to stop refreshing the list

    private bool isActive = false; //isActive means it is a live player, false mean it is unhealable and unshootable (by anyone)
    public bool isUnlockedForRed;
    public bool isUnlockedForBlue;

    public GameObject turretRoot;

    /// <summary>
    /// Cached lazily by whichever of Start, SetPlayerModelColor or HideModelInRenderer runs first,
    /// so originalPos is taken before any hiding moves the root.
    /// </summary>
    private Vector3 hiddenNodePos;
    private bool hiddenNodePosSet = false;
    private bool originalPosSet = false;
    private Vector3 originalPos;

    public AudioClip activateSound;
    public AudioClip deactivateSound;

    //when we acquire the level we store these to parse the networked RPC OnSerialize
    public float damageIncreasePerLevel;
    public float targetRangeIncreasePerLevel;
    public float attackRangeIncreasePerLevel;
    public float rotationSpeedIncreasePerLevel;
    public int maxHealthIncreasePerLevel;

    /// <summary>
    /// Level-derived values; they stay 0 until RecalculateTurretStats or RPC_SetTurretStats sets
    /// them.
    /// </summary>
    private float damagePerTurret;
    private int maxHealthPerTurret;

    public float baseDamage = 1.0f;
    public float baseRotationSpeed = 2.0f;
    public int baseMaxHealth = 100;

    public bool verbose = false;

    private NetworkFlyUpText messsageTextManager;

    /// <summary>
    /// Starts at 0, so the first recalculation for any level from 1 up always runs.
    /// </summary>
    private int currentLevelRepresentation;

    private NetworkPlayerConnectionInfo gameSetupScript;

    private void VerbosePrint(string str)
    {
        if (verbose)
        {
            print(str);
        }
    }

    /// <summary>
    /// Example: level 3 with baseDamage 1 and damageIncreasePerLevel 0.5 gives 1 + 0.5 × 2 = 2;
    /// level 1 gives the base values. An unchanged level returns early, so repeated calls send no
    /// RPCs.
    /// </summary>
    public void RecalculateTurretStats(int level, NetworkPlayerNode levelOwner)
    {
        if (currentLevelRepresentation == level)
        {
            return;
        }

        damagePerTurret = baseDamage + ((float)damageIncreasePerLevel) * (level - 1);
        targettingRange = baseTargettingRange + ((float)targetRangeIncreasePerLevel) * (level - 1);
        attackRange = baseAttackRange + ((float)attackRangeIncreasePerLevel) * (level - 1);
        rotationSpeed = baseRotationSpeed + ((float)rotationSpeedIncreasePerLevel) * (level - 1);
        maxHealthPerTurret = baseMaxHealth + ((int)maxHealthIncreasePerLevel) * (level - 1);

        // Keeps the health fraction across the new maximum, rounded up: 50 of 100 health with a
        // new maximum of 120 gives ceil(0.5 × 120) = 60.
        float healthRatio = ((float)hp.GetHealth() / (float)hp.maxHealth);
        int regenHealthNext = (int)System.Math.Ceiling(healthRatio * maxHealthPerTurret);
        hp.UpgradeHealth(maxHealthPerTurret, regenHealthNext);
        if (turretGun != null)
        {
            turretGun.SetDamagePerShot(damagePerTurret);
        }

        currentLevelRepresentation = level;

        // Others receive the computed values, so they need no per-level increments of their own.
        networkView.RPC("RPC_SetTurretStats", RPCMode.Others, level, damagePerTurret, targettingRange, attackRange,
        rotationSpeed, maxHealthPerTurret, regenHealthNext);

        //Set who can get money / score for killing th turret
        if (levelOwner != null)
        {
            // Sent to All so the sender also assigns the owner through the same handler.
            networkView.RPC("RPC_SetTurretOwner", RPCMode.All, levelOwner.networkPlayer);
        }
    }

    [RPC]
    private void RPC_SetTurretOwner(NetworkPlayer player)
    {
        if (gameSetupScript == null)
        { 
            gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
        }
        NetworkPlayerNode isOwner = gameSetupScript.GetNetworkPlayerNode(player);
        if (turretGun != null)
        {
            turretGun.SetNetworkPlayerNode(isOwner);
            VerbosePrint("setting turret owner to " + isOwner.playerName);
        }
    }

    [RPC]
    private void RPC_SetTurretStats(int level, float damage, float targetRange, float attackRange, float rotationSpeed,
    int maxHealth, int regHealth)
    {
        currentLevelRepresentation = level;
        damagePerTurret = damage;
        this.attackRange = attackRange;
        targettingRange = targetRange;
        this.rotationSpeed = rotationSpeed;
        maxHealthPerTurret = maxHealth;
        hp.UpgradeHealth(maxHealthPerTurret, regHealth);
        if (turretGun != null)
        {
            turretGun.SetDamagePerShot(damagePerTurret);
        }
    }

    private void SetPlayerModelColor(Team myTeam)
    {
        if (!originalPosSet)
        {
            originalPos = turretRoot.transform.position;
            originalPosSet = true;
        }
        if (!hiddenNodePosSet)
        {
            hiddenNodePos = GameObject.FindWithTag("Hidden_Racer_Charges").transform.position;
            hiddenNodePosSet = true;
        }

        turretRoot.transform.position = originalPos;

        Renderer[] renderers = turretRoot.GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in renderers)
        {
            rend.enabled = true;

            if (myTeam == Team.Red)
            {
                rend.material.color = new Color(1f, 0f, 0f, 0f);
            }
            else if (myTeam == Team.Blue)
            {
                rend.material.color = new Color(0f, 0f, 1f, 0f);
            }
            else
            {
                rend.material.color = new Color(.5f, .5f, .5f, 0f);
            }
        }
    }

    //no local.
    private void HideModelInRenderer()
    {
        if (!originalPosSet)
        {
            originalPos = turretRoot.transform.position;
            originalPosSet = true;
        }
        if (!hiddenNodePosSet)
        {
            hiddenNodePos = GameObject.FindWithTag("Hidden_Racer_Charges").transform.position;
            hiddenNodePosSet = true;
        }
        // Hiding only moves the root; renderers stay enabled.
        turretRoot.transform.position = hiddenNodePos;
    }

    private void Start()
    {
        target = null;
        if (!originalPosSet)
        {
            originalPos = turretRoot.transform.position;
            originalPosSet = true;
        }
        if (!hiddenNodePosSet)
        {
            hiddenNodePos = GameObject.FindWithTag("Hidden_Racer_Charges").transform.position;
            hiddenNodePosSet = true;
        }

        // Applies the starting isActive locally only; with the default false the turret is hidden
        // and cannot be damaged.
        SetActivateNoRPC(isActive);

        if (Network.isServer)
        {
            RefreshTargetsList();
            FindNewTarget();

            turretGun = transform.Find("TurretGunLocation").gameObject.GetComponent<Network_TurretGun>();
            turretGun.localPlayer = true;
            turretGun.displayGUI = false;
            // Pushes whatever damagePerTurret holds now; a later RecalculateTurretStats updates
            // the gun again.
            turretGun.SetDamagePerShot(damagePerTurret);
        }

        messsageTextManager = HelperFunctions.FindObjectOfType<NetworkFlyUpText>();
        gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();

    }


    public Team GetTeam()
    {
        return teamTurretBelongsTo;
    }

    public void SetTeam(Team team)
    {
        teamTurretBelongsTo = team;

        networkView.RPC("RPC_SetTeam", RPCMode.Others, (int)teamTurretBelongsTo);

        Racer_Missile_Target missileTarget = gameObject.GetComponent<Racer_Missile_Target>();
        missileTarget.targetTeam = teamTurretBelongsTo;

        MiniMapElement minimapElem = gameObject.GetComponent<MiniMapElement>();
        minimapElem.team = teamTurretBelongsTo;
    }

    [RPC]
    private void RPC_SetTeam(int teamInt)
    {
        Team team = (Team)Enum.ToObject(typeof(Team), teamInt);
        teamTurretBelongsTo = team;

        Racer_Missile_Target missileTarget = gameObject.GetComponent<Racer_Missile_Target>();
        missileTarget.targetTeam = teamTurretBelongsTo;

        MiniMapElement minimapElem = gameObject.GetComponent<MiniMapElement>();
        if (minimapElem != null)
        {
            minimapElem.team = teamTurretBelongsTo;
        }
    }

    public bool IsActive()
    {
        return isActive;
    }

    [RPC]
    private void RPC_SetActive(bool shouldBeActive)
    {
        if (isActive != shouldBeActive)
        {
            SetActivateNoRPC(shouldBeActive);
        }
    }

    private void SetActivateNoRPC(bool shouldBeActive)
    {
        if (!shouldBeActive)
        {
            isActive = false;
            target = null;
            hp.canReceiveDamage = false; //turret is invicible
            HideModelInRenderer();
            MiniMapElement minimapElm = gameObject.GetComponent<MiniMapElement>();
            minimapElm.displayOnMiniMap = false;
        }
        else //isActive
        {
            isActive = true;
            hp.canReceiveDamage = true;
            SetPlayerModelColor(teamTurretBelongsTo);
            MiniMapElement minimapElm = gameObject.GetComponent<MiniMapElement>();
            minimapElm.displayOnMiniMap = true;
        }
    }


    /// <summary>
    /// Local state is set first so the broadcast carries the resulting isActive; the sound plays
    /// only on the calling peer.
    /// </summary>
    public void Deactivate()
    {
        SetActivateNoRPC(false);
        networkView.RPC("RPC_SetActive", RPCMode.Others, isActive);
        AudioSource.PlayClipAtPoint(this.deactivateSound, transform.position);
    }

    public void Activate()
    {
        SetActivateNoRPC(true);
        networkView.RPC("RPC_SetActive", RPCMode.Others, isActive);
        AudioSource.PlayClipAtPoint(activateSound, transform.position);
    }


    public void SetActiveIfUnlocked(Team team)
    {
        if (IsUnlockedForTeam(team))
        {
            VerbosePrint(gameObject.name + " setting active because was unlocked for team " + team.ToString());
            Activate();
        }
        else
        {
            VerbosePrint(gameObject.name + " could not be activated because it's locked for team " + team.ToString());
        }
    }

    public bool IsUnlockedForTeam(Team team)
    {
        if (team == Team.Red)
        {
            return isUnlockedForRed;
        }
        else if (team == Team.Blue)
        {
            return isUnlockedForBlue;
        }

        return false;
        //apparently, we have a 3rd team (???)
    }


    public void UnlockAndActivateForTeam(Team team)
    {
        if (team == Team.Red)
        {
            isUnlockedForRed = true;
        }
        else if (team == Team.Blue)
        {
            isUnlockedForBlue = true;
        }

        Activate();

        hp.OnRespawn();
        VerbosePrint(gameObject.name + " turret unlocked for team " + team.ToString());

        networkView.RPC("RPC_SetUnlockedForTeam", RPCMode.Others, isUnlockedForRed, isUnlockedForBlue);
    }

    public void LockAndDeactivateForTeam(Team team)
    {
        if (team == Team.Red)
        {
            isUnlockedForRed = false;
        }
        else if (team == Team.Blue)
        {
            isUnlockedForBlue = false;
        }

        networkView.RPC("RPC_SetUnlockedForTeam", RPCMode.Others, isUnlockedForRed, isUnlockedForBlue);

        Deactivate();
    }

    [RPC]
    private void RPC_SetUnlockedForTeam(bool isUnlockedForRed, bool isUnlockedForBlue)
    {
        this.isUnlockedForRed = isUnlockedForRed;
        this.isUnlockedForBlue = isUnlockedForBlue;
    }



    private void RefreshTargetsList()
    {
        GameObject[] allPlayers = GameObject.FindGameObjectsWithTag(targetTagName);
        foreach (GameObject listedPlayer in allPlayers)
        {
            NetworkPlayerScript listedScript = listedPlayer.GetComponent<NetworkPlayerScript>();
            if (listedScript == null)
            {
                Debug.LogError("an object was tagged as a " + targetTagName + " without haveing a NetworkPlayerScript");
            }

            ICanBeTurretTargeted targetable = listedScript as ICanBeTurretTargeted;
            if (targetable != null)
            {
                possibleTargets.Add(targetable);
            }
        }
    }


    private bool IsValidTarget(ICanBeTurretTargeted possibleTarget)
    {
        if (possibleTarget == null || possibleTarget.TurretTargetTransform() == null)
        {
            return true; //return true, meaning it needs to be removed
        }


        return false;
    }

    /// <summary>
    /// Picks the nearest candidate of another team within targettingRange; on equal distance the
    /// later entry wins because of &lt;=. If nothing qualifies, target is left unchanged.
    /// </summary>
    private bool FindNewTarget()
    {
        timeOfLastTargetSearch = Time.time;
        VerbosePrint("attempting to acquire new target");
        Transform newTarget = null;


        int numRemovedFromList = possibleTargets.RemoveAll(IsValidTarget);
        if (numRemovedFromList > 0)
        {
            VerbosePrint("removed " + numRemovedFromList + " from possibleTargets List because they were invalid");
        }

        if (possibleTargets.Count > 0)
        {
            float closest = 5000.0f;
            //check if anything is close to us
            foreach (ICanBeTurretTargeted canBeTargeted in possibleTargets)
            {
                if (canBeTargeted.TurretTargetTeam() != teamTurretBelongsTo)
                {
                    Transform potential = canBeTargeted.TurretTargetTransform();
                    float dist = Vector3.Distance(transform.position, potential.position);

                    if (dist <= targettingRange && dist <= closest)
                    {
                        closest = dist;
                        newTarget = potential;
                    }
                }
            }

            if (newTarget != null)
            {
                target = newTarget;
                VerbosePrint("aquired target " + newTarget.gameObject.name);
            }
        }

        // Post-increment: with numTriesToRefreshTargetList 20, counter values 0 to 19 pass, so
        // only the first 20 searches refresh the list.
        if (triesToRefreshTargetList++ < (numTriesToRefreshTargetList)) //we shouldn't refreh after a certrain amt of time?
        {
            RefreshTargetsList();
        }

        return (newTarget != null);
    }

    private void FixedUpdate()
    {
        if (!NetworkMainGameStart.isAllPlayersReady) { return; }
        if (!Network.isServer) { return; }
        if (!isActive) { return; }

        if (target == null)
        {
            bool foundTarget = false;
            // With no target, frames between searches return early.
            if (Time.time - timeOfLastTargetSearch > findNewTargetDelay)
            {
                foundTarget = FindNewTarget();
            }
            if (!foundTarget)
            {
                return;
            }
        }

        // Also clears the target once it has left targettingRange.
        if (!CanSeeTarget()) { return; }

        //rotate ourselves
        Vector3 pos = target.position;
        var targetRotation = Quaternion.LookRotation(pos - transform.position, Vector3.up);
        // In FixedUpdate Time.deltaTime is the fixed step, so with rotationSpeed 2 and a 0.02 s
        // step each step turns 4% of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

        //fire gun if has the target
        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        Vector3 targetDirection = target.position - transform.position;

        // Get the angle between transform.forward and target delta
        if (Vector3.Angle(fwd, targetDirection) < shootAngleDistance)
        {
            turretGun.FireOneTurretShot();
        }
    }

    /// <summary>
    /// The kill message and the enemy or friendly turret report happen only on the peer where the
    /// killer is the local player; then the turret is locked for its own team and deactivated.
    /// </summary>
    public void OnDeath(DamageReceiverComponent.DamageInfo damageInfo)
    {
        VerbosePrint("turret has died");

        NetworkPlayerNode killerNode = damageInfo.damageDealer;

        if (killerNode != null)
        {
            if (killerNode.playerScript != null && killerNode.playerScript.localPlayer)
            {
                messsageTextManager.RequestCenterMessageText("You killed a turret", Color.white,
                    NetworkFlyUpText.MessageType.YouKilledSomeoneEvent, NetworkFlyUpText.FlyUpTextMode.Self);

                if (killerNode.GetTeam() != teamTurretBelongsTo)
                {
                    killerNode.playerScript.OnKilledObject(KillableObjectType.EnemyTurret);
                }
                else
                {
                    killerNode.playerScript.OnKilledObject(KillableObjectType.FriendlyTurret);
                }
            }
        }

        LockAndDeactivateForTeam(teamTurretBelongsTo);
    }

    private bool CanSeeTarget()
    {
        float targetDistance = Vector3.Distance(transform.position, target.position);

        if (targetDistance > targettingRange)
        {
            target = null;
            return false;
        }
        if (targetDistance > attackRange)
        {
            return false;
        }


        RaycastHit hitInfo = default(RaycastHit);
        // After inversion the mask keeps every layer except 17 and 2, so the ray passes through
        // those two.
        int layerMask = 1 << ignoreLayerMask; //ignore love projs
        int iwanttohittriggers = 1 << 2;
        layerMask = layerMask | (iwanttohittriggers);
        layerMask = ~layerMask;

        if (Physics.Linecast(transform.position, target.position, out hitInfo, layerMask))
        {
            // Any object whose root carries targetTagName counts as a hit, not only the current
            // target.
            if (hitInfo.transform.root.gameObject.CompareTag(targetTagName))
            {
                return true;
            }
            else
            {
                VerbosePrint("Couldn't see target. we hit " + hitInfo.transform.gameObject.name + "instead");
            }
        }
        return false;
    }

    [RPC]
    public void RPC_UpgradeTurret(float healthMultiplier, float damageMultiplier)
    {
        hp.UpgradeHealth(healthMultiplier);
        float lastMultiplier = turretGun.GetDamageMultiplier();

        float damagemult = lastMultiplier * damageMultiplier;
        turretGun.SetDamageMultiplier(damagemult);
    }

    public void Upgrade(float healthMultiplier, float damageMultiplier)
    {
        networkView.RPC("RPC_UpgradeTurret", RPCMode.Server, healthMultiplier, damageMultiplier);
    }
}
