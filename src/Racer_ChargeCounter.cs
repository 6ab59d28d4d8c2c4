using UnityEngine;

/// <summary>
/// Counts the charges a racer carries. Racer_Charge sends PickupCharge; at the enemy generator
/// the owner scores them all at its level and every copy empties its counter.
/// </summary>
public class Racer_ChargeCounter : MonoBehaviour
{
	private int numCharges = 0;

	public void PickupCharge()
	{
		numCharges++;
	}

	public int GetNumCharges()
	{
		return numCharges;
	}

	/// <summary>
	/// Called by the generator's trigger; a generator of the racer's own team keeps the charges.
	/// </summary>
	public void DeliverCharges(Generator generator)
	{
		NetworkRacerPlayerScript racerScript = GetComponent<NetworkRacerPlayerScript>();
		if (racerScript == null || numCharges <= 0 || generator.team == racerScript.GetTeam())
		{
			return;
		}

		if (racerScript.localPlayer)
		{
			generator.ReceiveDamageFromRacer(racerScript.GetTeam(), numCharges, racerScript.GetLevel());
		}
		numCharges = 0;
	}
}
