using UnityEngine;

public class HarvestingState : HackerState
{
	public HarvestingState(NetworkPuzzlePlayerScript _playerScript)
		: base(_playerScript)
	{
	}

	public override void OnTimerTick()
	{
		playerScript.DecreaseProgress();

		// Keeps the puzzle disabled for the first second after winning a fight.
		if(playerScript.GetIsFromHackerFight() && playerScript.GetTimerTime() <= 1)
		{
			playerScript.SetBejeweledDisable();
		}
		else
		{
			playerScript.SetBejeweledEnable();
		}
	}

	public override bool OnBeingShot(float _damage, NetworkPlayer damageDealer)
	{
		float tempDamageMod = 0.0f;

		if(_damage > playerScript.HighDamageThreshold)
		{
			tempDamageMod = playerScript.HighDamageModifier;
		}
		else
		{
			tempDamageMod = playerScript.DamageModifier;
		}

		// Example: damage 10, modifier 1.0, level 3, increase 0.25 gives 10 × 1.5 = 15.
		float calcDamage = _damage *(tempDamageMod + (playerScript.GetLevel() - 1) * playerScript.DamageIncreasePerLevel);

		playerScript.TakeDamage(calcDamage, damageDealer);

		// Restarts the timer that UnderFireState compares against ShotCooldownPeriod.
		playerScript.ResetTimer();

		return true;
	}

	public override void OnJewelDestroyed(int _count, JewelType _type)
	{
		playerScript.PlayMatchSound();

		// calculate harvest point using: harvest point multiplier * level * count
		int points = (int)(playerScript.LevelScoreMultiplier * playerScript.GetLevel() * _count);
		
		// submit the harvested value (if the target is an enemy node)
		if (playerScript.GetIsAtEnemyBase())
		{
			// Points count only on an enemy node, but progress and items are still granted
			// elsewhere.
			playerScript.SubmitPoints(points);
		}
		
		// check if we have a combo
		if (_count == 4)
		{
			playerScript.SpawnItem(_type, false);
		}
		else if (_count == 5)
		{
			playerScript.SpawnItem(_type, true);
		}
		
		// pump the progress based on the progress multiplier
		int progressMultiplier = playerScript.GetCurrentNode().GetComponent<NetworkHackerNodeScript>().ProgressMultiplier;
		// Unlike UnderFire, progress here is scaled by the node's multiplier.
		playerScript.PumpProgress(_count * progressMultiplier);
	}

	public override void OnMainButtonClicked()
	{
		playerScript.ResetProgress();		
		playerScript.LeaveBejeweled();
		playerScript.ResetLockoutCounter(playerScript.LogoutLength);
		playerScript.Logout();
		playerScript.SetState(HackerStateEnum.LoggedOut);
	}

	public override void OnNodeLegendClicked(GameObject _pickedHackerNode)
	{

	}

	public override void OnProgressBarUpdated()
	{
		// check if progress is 0
		if (playerScript.GetProgress() <= 0)
		{
			// reduce the level
			if (playerScript.GetLevel() <= playerScript.BootedLevelDrop)
			{
				playerScript.SetLevel(1);
			}
			else
			{
				playerScript.SetLevel(playerScript.GetLevel() - playerScript.BootedLevelDrop);
			}
			
			// reset the progress
			playerScript.ResetMaxProgress();
			playerScript.ResetProgress();			
			playerScript.RestartBejeweled();	
	
		}
		else
		{
			// check if progress is at max
			if (playerScript.GetProgress() >= playerScript.GetMaxProgress())
			{
				// check if we're on ally node or we are at the ally level cap, if yes then do not increase the level.
				if (!playerScript.GetIsAtEnemyBase() && playerScript.GetLevel() < playerScript.LevelCap)
				{
					// The level rises before ResetTimer, and LevelingState times its length from
					// that reset.
					playerScript.ApplyStopTimeItem((float)playerScript.LevelingLength);
					playerScript.SetLevel(playerScript.GetLevel() + 1);

					playerScript.ResetTimer();
					playerScript.SetState(HackerStateEnum.Leveling);
				}
			}
		}
	}

	public override void OnReceivedHFight(string challengerName)
	{
		playerScript.ResetTimer();

		playerScript.ResetHackerFightScore();

        //levelling stuff
        playerScript.ResetProgress();

        playerScript.WipeBejeweled();

		playerScript.SetState(HackerStateEnum.HFighting);
	}

	public override void OnReceivedHFightWin()
	{
		playerScript.ResetHackerFightScore();
	}

	public override void OnReceivedHFightLose()
	{
		playerScript.ResetHackerFightScore();

        //levelling stuff
        if (playerScript.GetLevel() <= playerScript.BootedLevelDrop)
        {
            playerScript.SetLevel(1);
        }
        else
        {
            playerScript.SetLevel(playerScript.GetLevel() - playerScript.BootedLevelDrop);
        }

        playerScript.WipeBejeweled();
        playerScript.ResetProgress();

        // check if its the player that lost then set it to booted state
        if (playerScript.localPlayer)
        {
            playerScript.ResetLockoutCounter(playerScript.LockoutLength);
			playerScript.Logout();
            playerScript.SetState(HackerStateEnum.Booted);
        }
	}

	public override HackerStateEnum GetState()
	{
		return HackerStateEnum.Harvesting;
	}
}
