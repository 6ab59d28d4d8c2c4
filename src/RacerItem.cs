using UnityEngine;

public abstract class RacerItem : Item
{
	protected override GameMode GetItemGameMode()
	{
		return GameMode.Racer;
	}

	/// <summary>
	/// Only a racer's script is handed on; any other player script is ignored.
	/// </summary>
	public override void Use(NetworkPlayerScript playerScript, bool isPremium)
	{
		NetworkRacerPlayerScript racerPlayerScript = playerScript as NetworkRacerPlayerScript;

		if(racerPlayerScript != null)
		{
			RacerPlayerUse(racerPlayerScript, isPremium);
		}
	}

	protected abstract void RacerPlayerUse(NetworkRacerPlayerScript racerPlayerScript, bool isPremium);
}
