/*
 * Base receiver whose ReceiveDamage does nothing unless overridden, plus the DamageInfo value
 * pairing a damage amount with the player who dealt it.
 */
using UnityEngine;

public class DamageReceiverComponent : MonoBehaviour
{
    public virtual void ReceiveDamage(DamageInfo info)
    {
    }

    public struct DamageInfo
    {
        public DamageInfo(float d, NetworkPlayerNode player)
        {
            damage = d;
            damageDealer = player;
        }

        public float damage;
        public NetworkPlayerNode damageDealer;
    }
}
