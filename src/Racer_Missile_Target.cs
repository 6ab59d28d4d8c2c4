using UnityEngine;

/// <summary>
/// Marks an object that racer missiles may aim at: the launcher skips targets of its own team or
/// of no team unless ignoreTeamConsideration is set, and weighs the distance to targetLocation by
/// targetPreferenceMultiplier (smaller is preferred).
/// </summary>
public class Racer_Missile_Target : MonoBehaviour
{
	public Team targetTeam = Team.None;
	public bool ignoreTeamConsideration = false;
	public Transform targetLocation;
	public float targetPreferenceMultiplier = 1.0f;

	void Awake()
	{
		if (targetLocation == null)
		{
			targetLocation = transform;
		}
	}
}
