/*
 * Hacker item: applies numExtraLevels extra levels; the premium flag is ignored.
 */
using UnityEngine;

public class PuzzleItem_LevelUp : PuzzleItem
{
	public int numExtraLevels = 1;

	protected override void PuzzlePlayerUse(NetworkPuzzlePlayerScript puzzlePlayerScript, bool isPremium)
	{
		puzzlePlayerScript.ApplyLevelUpItem(numExtraLevels);
	}
}
