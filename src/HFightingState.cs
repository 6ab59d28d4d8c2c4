/*
 * Runs a puzzle duel between hackers. The timer gates the puzzle, which stays off for about three
 * seconds and is then enabled and restarted. Each match adds its raw jewel count to the fight
 * score. A win raises the level by one, up to LevelCap, and moves to harvesting flagged as coming
 * from a fight. A loss lowers the level by BootedLevelDrop, floored at 1, and only the local
 * player is then logged out and booted.
 */
using UnityEngine;

public class HFightingState : HackerState
{
	public HFightingState(NetworkPuzzlePlayerScript _playerScript) 
		: base (_playerScript)
	{

	}

	public override void OnTimerTick()
	{
		// HackerGui.OnGUI runs the same gate, disabling the puzzle below three seconds. The
		// enabled check makes the restart happen once rather than on every tick.
		if(playerScript.GetTimerTime() > 3 && !playerScript.GetBejeweledEnabled())
		{
			playerScript.SetBejeweledEnable();
            playerScript.RestartBejeweled();
		}
	}

	public override bool OnBeingShot(float _damage, NetworkPlayer damageDealer)
	{
		// During a fight, shots are not passed on as damage, and false reports that.
		return false;
	}

	public override void OnJewelDestroyed(int _count, JewelType _type)
	{
		playerScript.PlayMatchSound();

		// The fight score is the plain matched count, with no level multiplier as in harvesting.
		playerScript.SubmitHFightScore(_count);
	}

	public override void OnMainButtonClicked()
	{
		playerScript.RestartBejeweled();
	}

	public override void OnNodeLegendClicked(GameObject _pickedHackerNode)
	{

	}

	public override void OnProgressBarUpdated()
	{

	}

	public override void OnReceivedHFight(string challengerName)
	{

	}

	public override void OnReceivedHFightWin()
	{
        //level up because you win hacker fight
        if (playerScript.GetLevel() < playerScript.LevelCap)
        {
            // The guard keeps the level at or below LevelCap. For example, with a cap of 5, a win
            // at level 5 leaves it at 5.
            playerScript.SetLevel(playerScript.GetLevel() + 1);
        }

        playerScript.ResetHackerFightScore();
        playerScript.ResetProgress();
		playerScript.SetBejeweledEnable();
		// A true flag makes HackerGui show the win image for the first two seconds of the timer.
		playerScript.SetIsFromHackerFight(true);
		playerScript.SetState(HackerStateEnum.Harvesting);

		// Only the local player's instance reports the enemy puzzle as killed.
		if (playerScript.localPlayer)
		{
			playerScript.OnKilledObject(KillableObjectType.EnemyPuzzle);
		}
	}

	public override void OnReceivedHFightLose()
	{
		playerScript.ResetHackerFightScore();

		//levelling stuff
        if (playerScript.GetLevel() <= playerScript.BootedLevelDrop)
        {
            // Levels at or below the drop would reach zero or less, so they clamp to 1. For
            // example, with a drop of 2, level 2 becomes 1 and level 5 becomes 3.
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
            // Only the local instance locks out, logs out and goes to Booted. Other instances
            // reset score, level and puzzle but stay in this state.
            playerScript.ResetLockoutCounter(playerScript.LockoutLength);
			playerScript.Logout();
			playerScript.SetIsFromHackerFight(false);
            playerScript.SetState(HackerStateEnum.Booted);
        }
	}

	public override HackerStateEnum GetState()
	{
		return HackerStateEnum.HFighting;
	}
}
