/*
 * Handles a hacker who has been knocked off a node. It ignores shots, jewels, timer ticks, the
 * main button and fight messages, and reacts only when a node is picked from the legend. Picking a
 * node that is not in a hacker fight logs in and resets the timer and progress. It then starts a
 * hacker fight if another team holds the node, or goes to harvesting otherwise.
 */
using UnityEngine;

public class BootedState : HackerState
{
	public BootedState(NetworkPuzzlePlayerScript _playerScript)
		: base(_playerScript)
	{
	}

	public override void OnTimerTick()
	{

	}
	
	public override bool OnBeingShot(float _damage, NetworkPlayer damageDealer)
	{
		// nothing happens when it's attacked by the player.
		return false;
	}

	public override void OnJewelDestroyed(int _count, JewelType _type)
	{

	}

	public override void OnMainButtonClicked()
	{

	}

	public override void OnNodeLegendClicked(GameObject _pickedHackerNode)
	{

        // check if its the node is in hacker fight, if yes then deny them
		if (_pickedHackerNode.GetComponent<NetworkHackerNodeScript>().GetIsHackerFighting())
		{
			// Returning here leaves the player booted, with no node set and no login.
			return;
		}

		playerScript.SetCurrentNode(_pickedHackerNode);
        playerScript.Login();
        // HFightingState.OnTimerTick and HackerGui read this timer to run the three-second
        // countdown before a fight, so the countdown starts from the reset.
        playerScript.ResetTimer();
		playerScript.ResetProgress();

		// A neutral node or one held by the player's own team leads to harvesting. For example, a
		// red player picking a blue node fights, while picking a neutral node harvests.
		if (playerScript.GetCurrentNode().GetComponent<NetworkHackerNodeScript>().GetCurrentTeam() != Team.Neutral &&
			playerScript.GetCurrentNode().GetComponent<NetworkHackerNodeScript>().GetCurrentTeam() != playerScript.GetTeam())
		{
			playerScript.SetState(HackerStateEnum.HFighting);
		}
		else
		{
			// Clearing the flag stops HackerGui from showing the fight-won image when harvesting
			// starts.
			playerScript.SetIsFromHackerFight(false);
			playerScript.SetState(HackerStateEnum.Harvesting);
			playerScript.RestartBejeweled();
		}
	}

	public override void OnProgressBarUpdated()
	{

	}

	public override void OnReceivedHFight(string challengerName)
	{
	}

	public override void OnReceivedHFightWin()
	{
		
	}

	public override void OnReceivedHFightLose()
	{

	}

	public override HackerStateEnum GetState()
	{
		return HackerStateEnum.Booted;
	}
}
