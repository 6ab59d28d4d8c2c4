/*
 * When the rubble dies, it unlocks the linked hacker node for the killer's team and hides the
 * shell. After timeBeforeLockingAgain seconds it shows the shell again and relocks the node.
 * Unlock, relock and respawn run on the server only; the message and shell changes run on every
 * peer that gets OnDeath.
 */
using UnityEngine;

public class UnlockableNodeRubble : MonoBehaviour 
{

    public NetworkHackerNodeScript hackerNodeAssociated;

    public float timeBeforeLockingAgain = 60.0f;

    private bool isDead = false;

    public GameObject nodeShell;

    public void OnDeath(DamageReceiverComponent.DamageInfo damageInfo)
    {
        // Stops a second death from unlocking the node again before the relock.
        if (isDead) { return; }

        if (hackerNodeAssociated != null)
        {
            // Team.None is used when no damage dealer is known.
            Team killerTeam = Team.None;
            if (damageInfo.damageDealer != null)
            {
                killerTeam = damageInfo.damageDealer.GetTeam();
            }
            if (Network.isServer)
            {
                hackerNodeAssociated.UnlockForTeam(killerTeam);
            }

            NetworkFlyUpText textMaker = HelperFunctions.FindObjectOfType<NetworkFlyUpText>();
            textMaker.RequestCenterMessageText("Hacker Node Unlocked for " + killerTeam.ToString() + " Team", Color.white,
            NetworkFlyUpText.MessageType.HackerNodeUnlockedEvent, NetworkFlyUpText.FlyUpTextMode.Self);
        }

        isDead = true;
        nodeShell.SetActiveRecursively(false);
        nodeShell.GetComponent<Racer_Missile_Target>().ignoreTeamConsideration = false;

        // Invoke calls RelockNode by its name as a string, so renaming the method breaks the
        // relock.
        Invoke("RelockNode", timeBeforeLockingAgain);
    }

    public void RelockNode()
    {
        if (Network.isServer)
        {
            DamageReceiver myDamageReceiver = gameObject.GetComponent<DamageReceiver>();
            myDamageReceiver.OnRespawn();

            if (hackerNodeAssociated != null)
            {
                hackerNodeAssociated.RelockNode();
            }
        }

        isDead = false;
        nodeShell.SetActiveRecursively(true);
        nodeShell.GetComponent<Racer_Missile_Target>().ignoreTeamConsideration = true;
    }
}
