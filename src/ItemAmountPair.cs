/// <summary>
/// An item (prefab name) and how many of it, as one entry of a loot list.
/// </summary>
public class ItemAmountPair
{
	public string ItemID;
	public int Count;

	public ItemAmountPair(string itemID, int count)
	{
		ItemID = itemID;
		Count = count;
	}
}
