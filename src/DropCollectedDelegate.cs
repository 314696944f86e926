/// <summary>
/// Called with the loot drop that was collected and the collided flag.
/// </summary>
public delegate void DropCollectedDelegate(LootDrop dropInstance, bool collided);
