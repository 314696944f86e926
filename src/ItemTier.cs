using UnityEngine;

/// <summary>
/// Item tiers that the wizard's weapon effect singles out; every other tier index picks a default
/// effect by its number. The rare elemental tiers are the element sets' tiers (Item.GetItemSetTier).
/// </summary>
public enum ItemTier {
	PincelD = 4,
	PoisonWeaponRare = 102,
	FireWeaponRare,
	AirWeaponRare,
	ElectricWeaponRare,
	IcedWeaponRare
}
