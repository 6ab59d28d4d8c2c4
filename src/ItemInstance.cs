/// <summary>
/// One item held in a team inventory slot; the item itself is looked up by itemID in the
/// StaticItemList.
/// </summary>
public class ItemInstance
{
	public int itemID;
	public bool isPremium;
	public float timeOfCreation;

	public ItemInstance(int itemID, bool isPremium, float timeOfCreation)
	{
		this.itemID = itemID;
		this.isPremium = isPremium;
		this.timeOfCreation = timeOfCreation;
	}
}
