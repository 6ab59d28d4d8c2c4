using UnityEngine;

/// <summary>
/// One kind of item, defined once as a child of the StaticItemList's item parent. Each item
/// belongs to one game mode, given by its subclass, and only players of that mode can use it.
/// </summary>
public abstract class Item : MonoBehaviour
{
	public int itemID;
	public string itemName;
	public float weightedProbability;

	public Texture2D itemIcon;
	public Texture2D itemIconPremium;
	public Texture2D itemIconGray;
	public Texture2D itemIconPremiumGray;

	protected abstract GameMode GetItemGameMode();

	public bool IsUseableBy(GameMode mode)
	{
		return mode == GetItemGameMode();
	}

	/// <summary>
	/// The premium flag does not change who can use an item.
	/// </summary>
	public virtual bool CanBeUsedBy(NetworkPlayerNode node, bool isPremium)
	{
		return IsUseableBy(node.GetGameMode());
	}

	public abstract void Use(NetworkPlayerScript playerScript, bool isPremium);
}
