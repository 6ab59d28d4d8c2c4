/*
 * Builds the item catalogue from the children of itemListParent on networked peers, indexing items
 * by ID and grouping them into per-mode pools with summed weights. It then serves weighted random
 * picks and ID lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticItemList : MonoBehaviour {
	
	public Transform itemListParent;
	public GameObject fpsSpawnPointsListParent;
	
	
	private Dictionary<int, Item> itemDictionary = new Dictionary<int, Item>();
	
	
	private List<Item> fpsItems = new List<Item>();
	private List<Item> racerItems = new List<Item>();
	private List<Item> puzzleItems = new List<Item>();
	private List<Item> allItems = new List<Item>();

	private List<Transform> fpsSpawnPoints = new List<Transform>();
	
	private float totalFPSProbability = 0f;
	private float totalRacerProbability = 0f;
	private float totalPuzzleProbability = 0f;
	private float totalAllItemsProbability = 0f;
	
	void Awake () {
		
		if(Network.isServer || Network.isClient)	
		{
			if(itemListParent != null)
			{
				
				foreach(Transform item in itemListParent )
				{
					Item itemScript = item.GetComponent<Item>();
					if(itemScript != null)
					{
						
						// Dictionary.Add throws on a duplicate itemID. An item usable in several
						// modes joins each matching pool and adds its weight to each total.
						itemDictionary.Add(itemScript.itemID, itemScript);
						allItems.Add(itemScript);
						totalAllItemsProbability += itemScript.weightedProbability;
						
						if(itemScript.IsUseableBy(GameMode.FPS))
						{
							totalFPSProbability += itemScript.weightedProbability;
							fpsItems.Add(itemScript);
						}
						if(itemScript.IsUseableBy(GameMode.Racer))
						{
							totalRacerProbability += itemScript.weightedProbability;
							racerItems.Add(itemScript);
						}
						if(itemScript.IsUseableBy(GameMode.Puzzle))
						{
							totalPuzzleProbability += itemScript.weightedProbability;
							puzzleItems.Add(itemScript);
						}
					}
				}
				print("added "+allItems.Count+" items "+ itemListParent.childCount);
			}
			
			if(fpsSpawnPointsListParent != null)
			{
				foreach( Transform fpsSPstransform in fpsSpawnPointsListParent.GetComponentsInChildren(typeof(Transform)) )
				{
					// GetComponentsInChildren includes the parent's own Transform, so that
					// Transform is skipped.
					if(fpsSPstransform != null && fpsSPstransform != fpsSpawnPointsListParent.transform )
					{
						fpsSpawnPoints.Add(fpsSPstransform);
					}
				}
			}

		}
	}
	
	public List<Item> AllItems()
	{
		return allItems;
	}
	
	public void SpawnNewItems(int numToSpawn)
	{
		
	}
	
	public Item GetRandomItem(GameMode mode)
	{
		List<Item> itemList = null;
		
		// GameMode.None draws from every item using this overall total.
		float currentTotalProbability = totalAllItemsProbability;
		
		switch(mode)
		{
			case GameMode.FPS:
				itemList = fpsItems;
				currentTotalProbability = totalFPSProbability;
				break;
			case GameMode.Racer:
				itemList = racerItems;
				currentTotalProbability = totalRacerProbability;
				break;
			case GameMode.Puzzle:
				itemList = puzzleItems;
				currentTotalProbability = totalPuzzleProbability;
				break;
			case GameMode.None:
				itemList = allItems;
				break;
		}
		
		// Weighted pick: with weights 2, 1 and 1 the total is 4, so a roll of 2.5 passes the first
		// range [0,2] and lands in the second, [2,3]. A roll on a shared boundary goes to the
		// earlier item.
		float dice = Random.Range(0f, currentTotalProbability);
		float diceMin = 0;
		
		foreach(Item item in itemList)
		{
			if(dice >= diceMin && dice <= diceMin + item.weightedProbability)
			{
				return item;
			}
			diceMin += item.weightedProbability;
		}
		// Reached for an empty pool.
		return null;
	}
	
	public Item GetItemByID(int id)
	{
		Item item;
		// TryGetValue leaves item null for an unknown ID, so callers get null rather than an
		// exception.
		itemDictionary.TryGetValue(id, out item);
		return item;
	}
	
}
