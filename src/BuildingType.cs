/// <summary>
/// Tavern is pinned to 0; Number is 11, counting the buildings, and Invalid is 12.
/// </summary>
public enum BuildingType 
{
		Tavern = 0,
	    Petshop,
		GoldSeller,
	    Blacksmith,
	    Armory,
	    Warehouse,
	    Warmaster,
	    Silvermint,
	    Stonecutter,
	    Keep,
		Bazaar,
	    Number,
	    Invalid,
	    // The menus LevelManager opens on the return to the castle: the plain home castle's Quest
	    // opens none, and the energy store is the gold seller's (IngameModeHomeCastle).
	    EnergyStore,
	    Quest,
}
