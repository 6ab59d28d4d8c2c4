/// <summary>
/// Eight kinds of killable thing: four roles, each friendly or enemy.
/// </summary>
public enum KillableObjectType
{
	FriendlyFPS,
	EnemyFPS,
	FriendlyRacer,
	EnemyRacer,
	FriendlyPuzzle,
	EnemyPuzzle,
	FriendlyTurret,
	EnemyTurret
}
