/*
 * Handles a hacker who has left a node. It ignores everything except picking a node from the
 * legend. A pick logs in and resets progress, then starts a hacker fight on another team's node or
 * harvests on a neutral or own-team node. Unlike BootedState, it does not reset the timer before
 * switching.
 */
using UnityEngine;

public class LoggedOutState : HackerState
{
	public LoggedOutState(NetworkPuzzlePlayerScript _playerScript)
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
			// A node already in a hacker fight can't be joined, so the player stays logged out.
			return;
		}
        
		playerScript.SetCurrentNode(_pickedHackerNode);
        playerScript.Login();
        // Progress is reset on login, so the new node starts from the initial progress.
        playerScript.ResetProgress();

		// For example, a blue player picking a red-held node fights, while picking a blue or
		// neutral node harvests.
		if (playerScript.GetCurrentNode().GetComponent<NetworkHackerNodeScript>().GetCurrentTeam() != Team.Neutral &&
			playerScript.GetCurrentNode().GetComponent<NetworkHackerNodeScript>().GetCurrentTeam() != playerScript.GetTeam())
		{
			playerScript.SetState(HackerStateEnum.HFighting);
		}
		else
		{
			// Clearing the flag stops the fight-won image and any fight-related puzzle gating when
			// harvesting starts.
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
		return HackerStateEnum.LoggedOut;
	}
}
