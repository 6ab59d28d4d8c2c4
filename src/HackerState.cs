/*
 * Base for hacker states: each subclass supplies its own reactions to timer ticks, shots,
 * destroyed jewels, fight messages and UI clicks, and reports which state it is.
 */
using UnityEngine;

public abstract class HackerState{

	/// <summary>
	/// Set only by the constructor, so every subclass acts on the player it was built with.
	/// </summary>
	protected NetworkPuzzlePlayerScript playerScript;

	public abstract void OnTimerTick();
	public abstract bool OnBeingShot(float _damage, NetworkPlayer damageDealer);
	public abstract void OnJewelDestroyed(int _count, JewelType _type);
	public abstract void OnReceivedHFight(string _challengerName);
	public abstract void OnReceivedHFightWin();
	public abstract void OnReceivedHFightLose();
	public abstract void OnMainButtonClicked();
	public abstract void OnNodeLegendClicked(GameObject _hackerNode);
	public abstract void OnProgressBarUpdated();
	public abstract HackerStateEnum GetState();

	public HackerState(NetworkPuzzlePlayerScript _playerScript){
		playerScript = _playerScript;
	}
}
