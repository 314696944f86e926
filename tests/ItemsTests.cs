/*
 * Covers heroes and their items: training and its gold hurry, the remaining time of an overdue
 * training, selling, set bonuses and crafting. Each test starts from a fresh world with a new
 * player. Actions go through the game's requests or cache calls. Results are checked in the client
 * caches and, through ServerHero, in the server's charInfo for the hero of the given type.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class ItemsTests
{
	public ItemsTests() { Harness.Reset(); Harness.Login(); }

	private static JObject ServerHero(CharType type)
	{
		// First throws if no server hero has that type.
		return (JObject)Harness.Me.Data["completeCharInfos"].First(h => (string)h["charInfo"]["charType"] == type.ToString())["charInfo"];
	}

	[Fact]
	public void HeroTrainingStartsAndAGoldHurryFinishesIt()
	{
		string melee = CacheTeamInfo.GetHeroId(CharType.Melee);
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver), gold = CacheTeamInfo.GetBankBalance(Currency.Gold);

		Assert.True(Harness.Run(new TrainHeroRequest(melee, new Price(Currency.Silver, 100))));
		Assert.Equal(melee, CacheTrainHeroInfo.GetTrainHeroInfo().charId);
		Assert.Equal(silver - 100, (int)Harness.Me.Data["bankBalances"]["silver"]);

		// The hurry costs the time left at the speed-up table's rate (6 minutes at 10 gold an hour: 1), not the training's gold price.
		Assert.True(Harness.Run(new CompleteHurryHeroTrainingRequest(melee, new Price(Currency.Gold, 1))));
		Assert.Null(CacheTrainHeroInfo.GetTrainHeroInfo());
		Assert.Equal(2, CacheTeamInfo.GetCharInfo(CharType.Melee).level);
		Assert.Equal(2, (int)ServerHero(CharType.Melee)["level"]);
		Assert.Equal(new[] { silver - 100, gold - 1 }, new[] { CacheTeamInfo.GetBankBalance(Currency.Silver), CacheTeamInfo.GetBankBalance(Currency.Gold) });
		Assert.Equal(gold - 1, (int)Harness.Me.Data["bankBalances"]["gold"]);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void ATrainingPastItsTimeLeavesNoTimeAndNoHurryPrice()
	{
		Assert.True(Harness.Run(new TrainHeroRequest(CacheTeamInfo.GetHeroId(CharType.Melee), new Price(Currency.Silver, 100))));
		TrainHeroInfo training = CacheTrainHeroInfo.GetTrainHeroInfo();
		// Moving the start an hour back pushes the training past its end without any waiting.
		training.startedAt = training.startedAt.AddHours(-1);

		training.GetUpgradeTimeRemainingAndPercentage(out int time, out float percentage);
		// Past the end, the remaining time stops at zero and the share done stops at 1.
		Assert.Equal(0, time);
		Assert.Equal(1f, percentage);
	}

	[Fact]
	public void TheWornStarterWeaponIsSoldForItsValueOnBothSides()
	{
		Item weapon = CacheTeamInfo.GetCharInfo(CharType.Melee).GetItem(0);
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver);

		// SellItem queues its own request, so the test steps until the queue is empty instead of
		// waiting on a request object.
		CacheTeamInfo.SellItem(CharType.Melee, new[] { weapon });
		Assert.True(Harness.Until(RequestQueue.Instance.IsEmpty));
		Assert.False(CentralCache.IsDesynchronized());
		Assert.Equal(silver + weapon.cost, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Assert.Equal(silver + weapon.cost, (int)Harness.Me.Data["bankBalances"]["silver"]);
	}

	[Fact]
	public void ASetsBonusCountsOnceTwoOfItsPartsAreWorn()
	{
		// Recomputes the Melee hero's critical stat from its current stats and inventory on each
		// call, so each result reflects the swaps made before it.
		System.Func<float> critical = () =>
		{
			CharInformation melee = CacheTeamInfo.GetCharInformationForHero(CharType.Melee);
			return StatusController.CalculateInitialStats(melee.GetCharStats(), melee.inventory, CharType.Melee, null).critical;
		};
		float none = critical();
		// The new player's backpack holds the Oakrystal axe and helm.
		CacheTeamInfo.SwapItems(CharType.Melee, 5, CacheTeamInfo.GetServerSlotOrder(EquipSlot.Weapon));
		// One part of the set alone adds nothing.
		Assert.Equal(none, critical());
		CacheTeamInfo.SwapItems(CharType.Melee, 6, CacheTeamInfo.GetServerSlotOrder(EquipSlot.Helm));
		// With both the axe and the helm worn, the set adds 0.05. The comparison runs to four
		// decimal places to absorb float rounding.
		Assert.Equal(none + 0.05f, critical(), 4);
	}

	[Fact]
	public void CraftedItemJoinsTheHeroInventoryAndRaisesMastery()
	{
		int silver = (int)Harness.Me.Data["bankBalances"]["silver"];
		float xp = CacheHomeCastle.GetCompleteBlacksmithSkills().FromSlot(EquipSlot.Weapon).xpRatio;

		// A silver craft of a Healer weapon, which the server balance check below expects to cost
		// 50 silver.
		CraftRequest craft = new CraftRequest(CharType.Healer, EquipSlot.Weapon, CraftCost.Silver, 1);
		Assert.True(Harness.Run(craft));
		Item item = craft.result.craftedItems.Single().item;
		Assert.Contains(CacheTeamInfo.GetCharInfo(CharType.Healer).inventory, i => i != null && i._id == item._id);
		// The answer tells where the item went, as the anvil's animation places it.
		Assert.Equal(System.Array.IndexOf(CacheTeamInfo.GetCharInfo(CharType.Healer).inventoryOrder, item.position), craft.result.craftedItems.Single().position);
		Assert.Contains(ServerHero(CharType.Healer)["inventory"], i => (string)i["_id"] == item._id);
		// Crafting raises the blacksmith's weapon mastery share above its earlier value.
		Assert.True(CacheHomeCastle.GetCompleteBlacksmithSkills().FromSlot(EquipSlot.Weapon).xpRatio > xp);
		Assert.Equal(silver - 50, (int)Harness.Me.Data["bankBalances"]["silver"]);
		Assert.Empty(Harness.Exceptions);
	}
}
