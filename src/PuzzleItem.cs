using UnityEngine;

public abstract class PuzzleItem : Item
{
	protected override GameMode GetItemGameMode()
	{
		return GameMode.Puzzle;
	}

	/// <summary>
	/// Only a hacker's script is handed on; any other player script is ignored.
	/// </summary>
	public override void Use(NetworkPlayerScript playerScript, bool isPremium)
	{
		NetworkPuzzlePlayerScript puzzlePlayerScript = playerScript as NetworkPuzzlePlayerScript;

		if(puzzlePlayerScript != null)
		{
			PuzzlePlayerUse(puzzlePlayerScript, isPremium);
		}
	}

	protected abstract void PuzzlePlayerUse(NetworkPuzzlePlayerScript puzzlePlayerScript, bool isPremium);
}
