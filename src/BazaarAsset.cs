/// <summary>
/// Bazaar asset kinds; Number, worth 9, counts the nine entries before it, then Invalid follows.
/// </summary>
public enum BazaarAsset
{
	StarterChest,
	ScrollChest,
	BigScrollChest,
	GearChest,
	Treasure,
	Scroll,
	DailyChest,
	EventRewardChest,
	GuildVaultGiftChest,
	Number,
	Invalid
}
