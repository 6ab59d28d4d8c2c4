/*
 * Turret weapon that keeps its own per-shot damage, seeded from the inherited damage in Awake and
 * later overwritten by the sentry AI.
 */
using UnityEngine;

public class Network_TurretGun : Network_Weapon
{
    public float damagePerShot = 1.0f;
    public float percentOfDamagePerShotAtMaxRange = 0.5f; //how much damage a shot does at max range


    void Awake()
    {
        damagePerShot = damage;
    }

    public override float GetDamagePerShot()
    {
        return damagePerShot;
    }

    public void SetDamagePerShot(float damagePerShot)
    {
        this.damagePerShot = damagePerShot;
    }

    public void FireOneTurretShot()
    {
        Fire();
    }

    public override float GetDamageAtMaxRange()
    {
        // With 0.5 and 4 damage per shot, a shot at max range does 2.
        return (this.percentOfDamagePerShotAtMaxRange) * this.damagePerShot;
    }




}
