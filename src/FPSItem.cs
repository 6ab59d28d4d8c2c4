using UnityEngine;

public abstract class FPSItem : Item
{
	protected override GameMode GetItemGameMode()
	{
		return GameMode.FPS;
	}

	/// <summary>
	/// Only a soldier's script is handed on; any other player script is ignored.
	/// </summary>
	public override void Use(NetworkPlayerScript playerScript, bool isPremium)
	{
		NetworkFPSPlayerScript fpsPlayerScript = playerScript as NetworkFPSPlayerScript;

		if(fpsPlayerScript != null)
		{
			FPSPlayerUse(fpsPlayerScript, isPremium);
		}
	}

	protected abstract void FPSPlayerUse(NetworkFPSPlayerScript fpsPlayerScript, bool isPremium);
}
