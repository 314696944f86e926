/// <summary>
/// Loot container kinds; Count, worth 6, closes the list after None and five kinds.
/// </summary>
public enum BagTypes
{
	None,
	Bag,
	Crate,
	Chest,
	Treasure,
	ItemSetLoot,
	Count
}
