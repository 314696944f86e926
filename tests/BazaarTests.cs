/*
 * Logs in and forces the bazaar's first load, then buys and opens gear chests through the request
 * queue. Each step checks the cached counts and balances against the server-side player data in
 * Harness.Me. BuyGearChest is the shared first step and returns the id of the chest it bought.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class BazaarTests
{
	public BazaarTests()
	{
		Harness.Reset();
		Harness.Login();
		Assert.True(Harness.Finish(CacheBazaar.ForceInitialLoad(RequestQueue.Instance)));
		Assert.False(CacheBazaar.IsDirty);
	}

	/// <summary>
	/// A chest type that has no list yet counts as zero owned.
	/// </summary>
	private static int Owned(BazaarAsset type) { return CacheBazaar.GetChestsFromType(type)?.Count ?? 0; }

	private static string BuyGearChest()
	{
		int gold = CacheTeamInfo.GetBankBalance(Currency.Gold), owned = Owned(BazaarAsset.GearChest);
		BuyChestRequest buy = new BuyChestRequest(BazaarAsset.GearChest, new Price(Currency.Gold, 20));
		Assert.True(Harness.Run(buy));
		Assert.Equal(owned + 1, Owned(BazaarAsset.GearChest));
		Assert.Equal(gold - 20, CacheTeamInfo.GetBankBalance(Currency.Gold));
		// The same drop of 20 must show in the server's record of the player, not only in the
		// local cache.
		Assert.Equal(gold - 20, (int)Harness.Me.Data["bankBalances"]["gold"]);
		return buy.ChestId;
	}

	[Fact]
	public void BoughtGearChestOpensIntoAWeaponForEveryHero()
	{
		UseChestRequest use = new UseChestRequest(BazaarAsset.GearChest, BuyGearChest());
		int owned = Owned(BazaarAsset.GearChest);
		// One chest is owned, so the bazaar offers to use it rather than to buy another.
		Assert.Equal(1, owned);
		Assert.True(CacheBazaar.IsChestOwned(BazaarAsset.GearChest));
		Assert.True(Harness.Run(use));

		Assert.Equal(owned - 1, Owned(BazaarAsset.GearChest));
		// There is one processed entry per hero the player has, and the wizard's entry holds just
		// a weapon.
		Assert.Equal(CentralCache.info.completeCharInfos.Count, use.processedResponse.Count);
		Assert.Equal(EquipSlot.Weapon, use.processedResponse[CharType.Wizard].Single().slot);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void ChestUsedWithAFullBackpackStaysOwned()
	{
		string chest = BuyGearChest();
		int owned = Owned(BazaarAsset.GearChest);
		JArray order = (JArray)Harness.Me.Data["completeCharInfos"][0]["charInfo"]["inventoryOrder"];
		// On the server side, slots 5 to 12 of the first hero's inventory order get item ids 105
		// to 112, so that backpack is full when the chest's loot arrives.
		for (int i = 5; i < 13; i++) order[i] = 100 + i;

		UseChestRequest use = new UseChestRequest(BazaarAsset.GearChest, chest);
		Assert.True(Harness.Run(use));
		// The request still succeeds, but it reports the full inventory, keeps the chest, and
		// lists the Melee hero among those with a full backpack.
		Assert.True(use.InventoryFull);
		Assert.Equal(owned, Owned(BazaarAsset.GearChest));
		Assert.Contains(CharType.Melee, CentralCache.info.inventoryFullCharacters);
	}
}
