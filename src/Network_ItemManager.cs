/*
 * Keeps a fixed-size item inventory for each team, mirrored on every networked peer, and lets the
 * local player collect and use items. Pickups go through AddRandomItem or AddItem, which fill a
 * slot locally and send RPCAddItem to the other peers with the exact slot index and creation time
 * so all copies stay identical. Using an item, by number key, GUI click or UseItemIfExists, calls
 * the item's Use locally and then broadcasts RPCRemoveItem to all peers, including the sender,
 * which clears the slot. The local player's node and team, found in Start, decide which inventory
 * is drawn and used.
 */
using UnityEngine;

/// <summary>
/// Awake fetches the item definitions with GetComponent, so the definition list must sit on the
/// same object.
/// </summary>
[RequireComponent(typeof (StaticItemList))]
public class Network_ItemManager : MonoBehaviour {
	
	
	/// <summary>
	/// Slot count per team, read in Awake to size both inventories; changing it afterwards does not
	/// resize them.
	/// </summary>
	public int numItems;
	public ItemInstance[] redTeamItems;
	public ItemInstance[] blueTeamItems;
	
	
	private StaticItemList staticItemList;
	
	public Texture2D itemBackgroundImageRed;
	public Texture2D itemBackgroundImageBlue;
	public Vector2 itemBackgroundSize;
	
	public Vector2 itemBackgroundPosition;
	
	public Vector2 itemIconLeftMostPos;
	public Vector2 itemIconSize;
	public Vector2 itemIconSpacing;
	
	public Color fpsItemColor;
	public Color racerItemColor;
	public Color puzzleItemColor;
	
	private NetworkPlayerConnectionInfo gameSetupScript;
	private NetworkPlayerNode playerInstance;
	private NetworkFlyUpText messsageTextManager;
	
	public float itemRespawnDelay = 10f;
	
	public bool DEBUG_alwaysGenerateSameItem;
	public int DEBUG_alwaysGeneratedItemID = 0;
	public bool DEBUG_alwaysGeneratePremium;
	
	private bool isGUIOn = false;

	public AudioClip itemUseFailSound;
	
	// Use this for initialization
	private void Awake () {
		
		if(Network.isServer || Network.isClient)	
		{
			staticItemList = GetComponent<StaticItemList>();
			
			redTeamItems = new ItemInstance[numItems];
			blueTeamItems = new ItemInstance[numItems];

		}
		// The debug override is forced off at startup whatever the inspector holds, so it only
		// takes effect if set at runtime.
		DEBUG_alwaysGenerateSameItem = false;
	}
	
	private void Start()
	{
		if(Network.isServer || Network.isClient)	
		{
			gameSetupScript = HelperFunctions.FindObjectOfType<NetworkPlayerConnectionInfo>();
			messsageTextManager = HelperFunctions.FindObjectOfType<NetworkFlyUpText>();

			if(gameSetupScript != null)
			{
				playerInstance = gameSetupScript.GetNetworkPlayerNode(Network.player);
				// The inventory GUI is drawn only once the local player's node has been looked up.
				isGUIOn = true;
			}
		}	
	}
	
	public NetworkPlayerNode AssociatedPlayer()
	{
		return playerInstance;
	}
	
	public Team AssociatedTeam()
	{
		if(playerInstance != null)
		{
			return playerInstance.GetTeam();
		}
		return Team.None;
	}
	
	/// <summary>
	/// With the debug override off, the pool is the box's mode when the team has a player in that
	/// mode, and otherwise the collecting player's own mode. The result is AddItem's, or false when
	/// no item was chosen.
	/// </summary>
	public bool AddRandomItem(Team team, GameMode mode, bool isPremium, NetworkPlayerNode player)
	{
		Item itemToAdd = null;
		if(DEBUG_alwaysGenerateSameItem)
		{
			
				itemToAdd = staticItemList.GetItemByID(DEBUG_alwaysGeneratedItemID);
				// The debug path replaces the caller's premium flag as well as the item.
				isPremium = DEBUG_alwaysGeneratePremium;
			
			if(itemToAdd == null)
			{
				Debug.LogError("DEBUG_alwaysGenerateSameItem is ON, but generated item ID = "+DEBUG_alwaysGeneratedItemID+" is invalid");
			}
		}
		else
		{
				if(gameSetupScript.ContainsNetworkPlayer(team, mode))
				{
					itemToAdd = staticItemList.GetRandomItem(mode);
				}
				else
				{
					itemToAdd = staticItemList.GetRandomItem(player.GetGameMode());
				}
		}
		
		if(itemToAdd != null)
		{
			return AddItem(team, itemToAdd.itemID, isPremium, player);
		}
		
		return false;
	}
	
	public bool AddItem(Team team, int itemID, bool isPremium, NetworkPlayerNode player)
	{
		ItemInstance[] itemList = redTeamItems;
		bool redTeam = true;
		// Any team other than Blue, including Team.None, uses the red inventory.
		if(team == Team.Blue)
		{
			itemList = blueTeamItems;
			redTeam = false;
		}
		
		float minTimeCreation = -1f;
		int minTimeCreationIndex = -1;
		
		float currentTime = Time.time;		
		
		Item itemAdded = staticItemList.GetItemByID(itemID);
		if(itemAdded == null)
		{
			Debug.LogError("Attempted to add itemID "+itemID+" into inventory, but the item definition doesn't exist.");
		}
		
		// The first empty slot takes the item and returns true; otherwise the loop records the
		// oldest slot by timeOfCreation, keeping the lowest index on ties because the comparison
		// is strict.
		for(int i = 0; i < itemList.Length; i++)
		{
			if(itemList[i] == null)
			{
				itemList[i] = new ItemInstance(itemID, isPremium, currentTime);
				
				player.AddItemCollected();
				
				if(AssociatedTeam() == team)
					{
					messsageTextManager.RequestMessageBarText(player.playerName + " collected Item " + itemAdded.itemName , Color.white, NetworkFlyUpText.MessageType.ItemPickUpEvent, NetworkFlyUpText.FlyUpTextMode.Self);
					}
				
				// Peers receive the slot index and creation time so their copies land in the same
				// slot with the same age.
				networkView.RPC("RPCAddItem", RPCMode.Others, redTeam, itemID, i, isPremium, currentTime, player.networkPlayer);
				return true;
			}
			else
			{
				if(minTimeCreationIndex == -1 || itemList[i].timeOfCreation < minTimeCreation)
				{
					minTimeCreation = itemList[i].timeOfCreation;
					minTimeCreationIndex = i;
				}
			}
		}
		
		// When the inventory is full, the oldest item is overwritten. For creation times 5, 3 and
		// 3, the slot at index 1 is replaced. The item is still added, but the method reports
		// false.
		itemList[minTimeCreationIndex] = new ItemInstance(itemID, isPremium, currentTime);
		
		player.AddItemCollected();
		
		if(AssociatedTeam() == team)
			{
			messsageTextManager.RequestMessageBarText(player.playerName + " collected Item " + itemAdded.itemName , Color.white, NetworkFlyUpText.MessageType.ItemPickUpEvent, NetworkFlyUpText.FlyUpTextMode.Self);
			}
		
		networkView.RPC("RPCAddItem", RPCMode.Others, redTeam, itemID, minTimeCreationIndex, isPremium, currentTime, player.networkPlayer);
		
		return false;
	}
	
	
	[RPC]
	private void RPCAddItem(bool redTeam, int itemID, int itemIndex, bool isPremium, float currentTime, NetworkPlayer player)
	{
		Item itemAdded = staticItemList.GetItemByID(itemID);
		if(itemAdded == null)
		{
			Debug.LogError("Attempted to add itemID "+itemID+" into inventory, but the item definition doesn't exist.");
			return;
		}
		
		ItemInstance[] itemList;
		Team team = Team.None;
		
		if(redTeam)
		{
			itemList = redTeamItems;
			team = Team.Red;
		}
		else
		{
			itemList = blueTeamItems;
			team = Team.Blue;
		}
		
		if(itemIndex < 0 || itemIndex >= itemList.Length)
		{
			Debug.LogError("Attempted to add itemID "+itemID+" at invalid inventory index "+itemIndex);
			return;
		}
		
		NetworkPlayerNode playerNode = gameSetupScript.GetNetworkPlayerNode(player);
		
		itemList[itemIndex] = new ItemInstance(itemID, isPremium, currentTime);
		
		// The pickup message appears only for peers on the collecting team, and only when the
		// collector's node is known.
		if(AssociatedTeam() == team && playerNode != null)
			{
			messsageTextManager.RequestMessageBarText(playerNode.playerName + " collected Item " + itemAdded.itemName , Color.white, NetworkFlyUpText.MessageType.ItemPickUpEvent, NetworkFlyUpText.FlyUpTextMode.Self);
			}
	}
	
	[RPC]
	private void RPCRemoveItem(bool redTeam, int itemIndex, NetworkPlayer itemUser)
	{
		ItemInstance[] itemList;
		Team team = Team.None;
		
		if(redTeam)
		{
			itemList = redTeamItems;
			team = Team.Red;
		}
		else
		{
			itemList = blueTeamItems;
			team = Team.Blue;
		}
		
		if(itemIndex < 0 || itemIndex >= itemList.Length || itemList[itemIndex] == null)
		{
			Debug.LogError("Attempted to use item at Index "+itemIndex+" but that slot holds no item.");
			return;
		}
		
		// The definition is read before the slot is cleared so the item name is still available
		// for the message.
		Item itemAdded = staticItemList.GetItemByID(itemList[itemIndex].itemID);
		if(itemAdded == null)
		{
			Debug.LogError("Attempted to use item at Index "+itemIndex+" but that its definition doesn't exist.");
		}
		
		itemList[itemIndex] = null;
		
		
		NetworkPlayerNode playerNode = gameSetupScript.GetNetworkPlayerNode(itemUser);
		
		if(AssociatedTeam() == team && itemAdded != null && playerNode != null)
			{
			messsageTextManager.RequestMessageBarText(playerNode.playerName + " used Item " + itemAdded.itemName , Color.white, NetworkFlyUpText.MessageType.ItemUseEvent, NetworkFlyUpText.FlyUpTextMode.Self);
			}
	}
	
	private void Update()
	{
		
		// Slot i maps to digit key i+1, and slot 9 maps to key 0, following a keyboard's number
		// row: slot 0 is key 1 and slot 9 is key 0. Only the first ten slots have keys.
		for(int i = 0; i <10 && i < numItems; i++)
		{
			//add one because of the input keycode offset
			int j = i+1;
			if(j == 10)
				j = 0;
			bool itemKeyPress = Input.GetKeyDown(KeypadNumbers[j]) || Input.GetKeyDown(AlphaNumbers[j]);
			
			if(itemKeyPress)
			{
				// Keyboard use passes true, so the item is refused while the player is typing in
				// chat.
				UseItem(i, playerInstance, true);
			}
		}
		
	}
	
	/// <summary>
	/// Uses the first slot holding the wanted ID in the local player's selected-team inventory; if
	/// no slot does, the fail sound plays and false is returned.
	/// </summary>
	public bool UseItemIfExists(int wantedItemID)
	{
		bool redTeam = playerInstance.playerDecisionInfo.currentSelectedTeam == Team.Red;

		ItemInstance[] itemArray;
		if(redTeam == true)
		{
			itemArray = redTeamItems;
		}
		else
		{
			itemArray = blueTeamItems;
		}
		
		
		
		for( int i = 0; i < itemArray.Length; i++)
		{
			if(itemArray[i] != null)
			{
				if(itemArray[i].itemID == wantedItemID)
				{
					return UseItem(i, playerInstance, true);
				}
			}
		}
		AudioSource.PlayClipAtPoint(itemUseFailSound, playerInstance.playerScript.GetTransform().position);
		return false;
	}
	
	/// <summary>
	/// The inventory is picked from the local player's selected team, and the effect and the RPC's
	/// user come from playerInstance; itemUser only supplies the chat check and the fail-sound
	/// position.
	/// </summary>
	private bool UseItem(int itemIndex, NetworkPlayerNode itemUser, bool checkIfUsingChat)
	{
		bool redTeam = playerInstance.playerDecisionInfo.currentSelectedTeam == Team.Red;

		ItemInstance[] itemArray;
		if(redTeam == true)
		{
			itemArray = redTeamItems;
		}
		else
		{
			itemArray = blueTeamItems;
		}
			
		if(itemArray[itemIndex] != null)
		{
			Item itemToUse = staticItemList.GetItemByID(itemArray[itemIndex].itemID);
			if(itemToUse.CanBeUsedBy(playerInstance, itemArray[itemIndex].isPremium))
			{
				if(checkIfUsingChat && itemUser.playerScript.usingChat)
				{
					AudioSource.PlayClipAtPoint(itemUseFailSound, itemUser.playerScript.GetTransform().position);
					return false;
				}
				
				itemToUse.Use(playerInstance.playerScript, itemArray[itemIndex].isPremium);
				// The slot is not cleared here; the RPC, which also reaches this peer, clears it.
				networkView.RPC("RPCRemoveItem", RPCMode.All, redTeam, itemIndex, playerInstance.networkPlayer);
				return true;
			}
			else
			{
				AudioSource.PlayClipAtPoint(itemUseFailSound, itemUser.playerScript.GetTransform().position);
				return false;
			}
		}
		 
		return false;
	}
	
	void OnGUI()
	{
		if(isGUIOn)
		{
			Vector3 guiTransform = new Vector3(0,0,0);
			Vector3 guiPos = guiTransform;
			Quaternion guiRot = Quaternion.identity;
			// Scales GUI coordinates so layouts authored at GUIGlobals' native resolution stretch
			// to the current screen.
			Vector3 guiScale = new Vector3((Screen.width/GUIGlobals.nativeHorizontalResolution), (Screen.height/GUIGlobals.nativeVerticalResolution), 1);

			GUI.matrix = Matrix4x4.TRS( guiPos, guiRot, guiScale );
			
			GUI.depth = 1;
			
			Rect bgRect = new Rect(itemBackgroundPosition.x, itemBackgroundPosition.y, itemBackgroundSize.x, itemBackgroundSize.y);
			if(playerInstance.GetTeam() == Team.Red)
			{
				DrawItemIcons(true, redTeamItems);
				GUI.Label(bgRect, itemBackgroundImageRed);
			}
			else
			{
				DrawItemIcons(false, blueTeamItems);
				GUI.Label(bgRect, itemBackgroundImageBlue);
			}
		}
	}
	
	private void DrawItemIcons(bool redTeam, ItemInstance[] itemList)
	{
		for(int i = 0; i < itemList.Length; i++)
		{
			if(itemList[i] != null)
			{
				Rect itemIconRect = new Rect(itemIconLeftMostPos.x + itemIconSpacing.x*i, itemIconLeftMostPos.y + itemIconSpacing.y*i, itemIconSize.x, itemIconSize.y); 
				
				Item itemInSlot = staticItemList.GetItemByID(itemList[i].itemID);
				
				// Items that the local player's game mode can't use are drawn gray, and clicks on
				// them are ignored.
				if(!itemInSlot.IsUseableBy(playerInstance.GetGameMode()))
				{
					if(!itemList[i].isPremium)
					{
						GUI.Button(itemIconRect, itemInSlot.itemIconGray);
					}
					else
					{
						GUI.Button(itemIconRect, itemInSlot.itemIconPremiumGray);
					}
				}
				else if(!itemList[i].isPremium)
				{ 
					// GUI clicks pass false, so they skip the chat check that keyboard use
					// applies.
					if(GUI.Button(itemIconRect, itemInSlot.itemIcon))
					{
						UseItem(i, playerInstance, false);
					}
				}
				else
				{
					if(GUI.Button(itemIconRect, itemInSlot.itemIconPremium))
					{
						UseItem(i, playerInstance, false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Indexed by digit, so KeypadNumbers[3] is Keypad3; Update looks up the key for each slot
	/// here.
	/// </summary>
	KeyCode[] KeypadNumbers = {
    KeyCode.Keypad0, KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7,
    KeyCode.Keypad8, KeyCode.Keypad9
 	};
	KeyCode[] AlphaNumbers = {
    KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7,
    KeyCode.Alpha8, KeyCode.Alpha9
 	};
					
}
