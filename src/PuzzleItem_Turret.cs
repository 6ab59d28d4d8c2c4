using UnityEngine;

/// <summary>
/// Unlocks the next turret of the hacker's node for the hacker's team, or upgrades them all when
/// every one is unlocked.
/// </summary>
public class PuzzleItem_Turret : PuzzleItem
{
	public float healthMultiplier = 1.5f;
	public float damageMultiplier = 1.5f;

	protected override void PuzzlePlayerUse(NetworkPuzzlePlayerScript puzzlePlayerScript, bool isPremium)
	{
		puzzlePlayerScript.ApplyTurretItem(healthMultiplier, damageMultiplier);
	}
}
