using UnityEngine;

/// <summary>
/// The trigger around a generator where charges are delivered: a soldier carrying a charge scores
/// it against the generator's team and loses it, and a racer hands over the charges it carries.
/// Only the owner of the soldier scores, as the score board and the charge state are sent from
/// there.
/// </summary>
public class GeneratorTriggerScript : MonoBehaviour
{
	// the generator this trigger belongs to; found on this object or a parent when not set
	public Generator generator;

	void Awake()
	{
		for (Transform t = transform; generator == null && t != null; t = t.parent)
		{
			generator = t.GetComponent<Generator>();
		}
	}

	public void OnTriggerEnter(Collider collider)
	{
		if (generator == null)
		{
			return;
		}

		// Parents are walked rather than taking the root, since a passenger's root is the car.
		NetworkFPSPlayerScript soldier = null;
		Racer_ChargeCounter chargeCounter = null;
		for (Transform t = collider.transform; t != null; t = t.parent)
		{
			if (soldier == null && chargeCounter == null)
			{
				soldier = t.GetComponent<NetworkFPSPlayerScript>();
			}
			if (chargeCounter == null)
			{
				chargeCounter = t.GetComponent<Racer_ChargeCounter>();
			}
		}

		if (soldier != null && soldier.localPlayer && soldier.HasCharge() && soldier.GetTeam() != generator.team)
		{
			generator.ReceiveDamageFromFPSCharges(soldier.GetTeam(), soldier.GetLevel());
			soldier.SetHasCharge(false);
		}

		if (chargeCounter != null)
		{
			chargeCounter.DeliverCharges(generator);
		}
	}
}
