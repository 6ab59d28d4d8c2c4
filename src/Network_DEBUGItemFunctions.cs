/*
 * Debug panel that draws one button per defined item and, when a button is clicked, inserts that
 * item into a chosen team's inventory through the item manager, credited to the local player.
 * Showing the panel releases the cursor and tells every cursor-locking script to stand down, and
 * hiding it switches them back once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Network_DEBUGItemFunctions : MonoBehaviour {

	private StaticItemList staticItemList;
	private Network_ItemManager itemManager;
	
	public Vector2 DEBUG_GUIButtonPos;
	public Vector2 itemIconSpacing;
	public Vector2 itemIconSize;
	
	public Team teamToAddItemTo;
	public bool isItemToAddPremium;
	
	
	public bool showDEBUGUI;
	
	bool wasShowingDebugGUI = false;

	void Awake () {
		if(Network.isServer || Network.isClient)	
		{	
			staticItemList = HelperFunctions.FindObjectOfType<StaticItemList>();
			itemManager = HelperFunctions.FindObjectOfType<Network_ItemManager>();

		}
	}
	
	void Start()
	{
			if(itemManager != null)
			{
				// Defaults the target team to the local player's team; the manager reports
				// Team.None when it has no player.
				teamToAddItemTo = itemManager.AssociatedTeam();
				print("team to add Item To = "+teamToAddItemTo);
			}
	}
	
	void OnGUI ()
	{
		if(showDEBUGUI)
		{	
			// The lock-script flags flip only on the frame when visibility changes, which
			// wasShowingDebugGUI tracks, not on every frame.
			if(!wasShowingDebugGUI)
			{
				LockCursorScript[] lockCursorScripts = HelperFunctions.FindObjectsOfType<LockCursorScript>();
				foreach(LockCursorScript cursorScript in lockCursorScripts)
				{
					cursorScript.unlockCursorForDebugging = true;
				}
			}
			wasShowingDebugGUI = true;
			Screen.showCursor = true;
			Screen.lockCursor = false;
			List<Item> itemsList = staticItemList.AllItems();
			int itemNum = 0;
			foreach(Item item in itemsList)
			{
				// Buttons step diagonally by itemIconSpacing per index; for example, spacing
				// (40,0) puts the third item 80 pixels right of DEBUG_GUIButtonPos.
				Rect itemRect = new Rect(DEBUG_GUIButtonPos.x + itemIconSpacing.x*itemNum, DEBUG_GUIButtonPos.y + itemIconSpacing.y*itemNum, itemIconSize.x, itemIconSize.y);
				if(GUI.Button(itemRect, item.itemIcon))
				{
					itemManager.AddItem(teamToAddItemTo, item.itemID, isItemToAddPremium, itemManager.AssociatedPlayer());
				}
				itemNum ++;
			}
		}
		else
		{
			if(wasShowingDebugGUI)
			{
				LockCursorScript[] lockCursorScripts = HelperFunctions.FindObjectsOfType<LockCursorScript>();
				foreach(LockCursorScript cursorScript in lockCursorScripts)
				{
					cursorScript.unlockCursorForDebugging = false;
				}
			}
			wasShowingDebugGUI = false;
		}
	}
}
