/*
 * What a turret needs of a target: where to aim and its team.
 */
using UnityEngine;

public interface ICanBeTurretTargeted
{
	Transform TurretTargetTransform();
	Team TurretTargetTeam();
}
