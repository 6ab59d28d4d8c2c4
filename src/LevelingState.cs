using UnityEngine;

public class LevelingState : HackerState
{
	public LevelingState(NetworkPuzzlePlayerScript _playerScript)
		: base(_playerScript)
	{
	}

	public override void OnTimerTick()
	{
		// check if the timer expired
		if (playerScript.GetTimerTime() > playerScript.LevelingLength)
		{
			// reset the timer
			playerScript.ResetTimer();

			// reset the max progress
			playerScript.ResetMaxProgress();

			// reset the progress
			playerScript.ResetProgress();
			playerScript.RestartBejeweled();
			playerScript.SetIsFromHackerFight(false);

			// change the state
			playerScript.SetState(HackerStateEnum.Harvesting);
		}
	}
	
	public override bool OnBeingShot(float _damage, NetworkPlayer damageDealer)
	{
		// nothing happens when it's attacked by the player.
		return false;
	}

	public override void OnJewelDestroyed(int _count, JewelType _type)
	{
		// that jewel should not be deleted during this state
	}

	public override void OnMainButtonClicked()
	{
		// do nothing, this should not be clicked during this state
	}

	public override void OnNodeLegendClicked(GameObject _pickedHackerNode)
	{
		// do nothing
	}

	public override void OnProgressBarUpdated()
	{
		// do nothing
	}

	public override void OnReceivedHFight(string challengerName)
	{
		// A fight can cut levelling short; the reset timer starts the HFighting countdown.
		playerScript.ResetTimer();

		playerScript.ResetHackerFightScore();
		playerScript.ResetProgress();
		playerScript.RestartBejeweled();
		playerScript.SetState	(HackerStateEnum.HFighting);
	}

	public override void OnReceivedHFightWin()
	{
		
	}

	public override void OnReceivedHFightLose()
	{

	}

	public override HackerStateEnum GetState()
	{
		return HackerStateEnum.Leveling;
	}
}
