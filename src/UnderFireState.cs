using UnityEngine;

public class UnderFireState : HackerState
{
	public UnderFireState(NetworkPuzzlePlayerScript _playerScript)
		: base(_playerScript)
	{

	}

	public override void OnTimerTick()
	{
		// check if the timer expired
		if (playerScript.GetTimerTime() > playerScript.ShotCooldownPeriod)
		{
			playerScript.SetIsFromHackerFight(false);
			playerScript.SetState(HackerStateEnum.Harvesting);
		}
		else
		{
			// decrease again since we're still under attack
			playerScript.DecreaseProgress();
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

		// Same formula as harvesting. Example: damage 10, modifier 1.0, level 3, increase 0.25
		// gives 15.
		float calcDamage = _damage *(tempDamageMod + (playerScript.GetLevel() - 1) * playerScript.DamageIncreasePerLevel);

		playerScript.TakeDamage(calcDamage, damageDealer);

		// reset the timer
		playerScript.ResetTimer();

		return true;
	}

	public override void OnJewelDestroyed(int _count, JewelType _type)
	{
		playerScript.PlayMatchSound();

		// calculate harvest point using: harvest point multiplier * level * count
		int points = (int)((float)playerScript.LevelScoreMultiplier * playerScript.GetLevel() * _count);
		
		// submit the harvested value
		if (playerScript.GetIsAtEnemyBase())
		{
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
		
		// pump the progress by count amount (do not use the progress multiplier)
		playerScript.PumpProgress(_count);
	}

	public override void OnMainButtonClicked()
	{
		playerScript.LeaveBejeweled();
		playerScript.ResetProgress();
		// Retreating while under fire uses RetreatLength instead of the LogoutLength used when
		// logging out from harvesting.
		playerScript.ResetLockoutCounter(playerScript.RetreatLength);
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

			// change the state to booted
			playerScript.ResetProgress();
			playerScript.WipeBejeweled();			
			playerScript.ResetLockoutCounter(playerScript.LockoutLength);
			playerScript.Logout();
			playerScript.SetState(HackerStateEnum.Booted);
		}
		else
		{
			// check if progress is at max
			if (playerScript.GetProgress() >= playerScript.GetMaxProgress())
			{
				// check if we're on ally node or we are at the ally level cap, if yes then do not increase the level.
				if (!playerScript.GetIsAtEnemyBase() && playerScript.GetLevel() < playerScript.LevelCap)
				{
					// Unlike harvesting, no stop-time item is applied here.
					playerScript.SetLevel(playerScript.GetLevel() + 1);

					playerScript.ResetTimer();
					playerScript.SetState(HackerStateEnum.Leveling);
				}
			}
		}
	}

	public override void OnReceivedHFight(string challengerName)
	{
		// The board is restarted rather than wiped, unlike entering a fight from harvesting.
		playerScript.RestartBejeweled();
		playerScript.ResetProgress();

		playerScript.ResetHackerFightScore();
		playerScript.SetState(HackerStateEnum.HFighting);
	}

	public override void OnReceivedHFightWin()
	{

	}

	public override void OnReceivedHFightLose()
	{

	}

	public override HackerStateEnum GetState()
	{
		return HackerStateEnum.UnderFire;
	}
}
