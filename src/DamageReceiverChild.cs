/*
 * Scales incoming damage by this part's multiplier, then forwards it to the linked owner receiver.
 */
using UnityEngine;

public class DamageReceiverChild : DamageReceiverComponent
{
    public DamageReceiver damageReceiverOwner;
    public float damageMultiplier = 1.0f;
    void Awake()
    {
        if(damageReceiverOwner == null)
        {
            Debug.LogError("DamageReceiverChild not linked properly to a DamageReceiverOwner");
        }
    }
    public override void ReceiveDamage(DamageInfo info)
    {
        // DamageInfo is a struct, so only this copy is scaled: 10 damage at multiplier 2 forwards
        // 20.
        info.damage *= damageMultiplier;

        //forward this call to the Owner.
        damageReceiverOwner.ReceiveDamage(info);
    }
}
