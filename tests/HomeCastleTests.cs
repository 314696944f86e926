/*
 * Exercises the home castle's paid actions by queuing the game's own requests with Harness.Run,
 * then comparing the client caches with the server's record of the player. The actions are
 * building upgrades and hurries, research, premium upgrades, collection, builders, mercenaries,
 * and a pet bought through the UI. The constructor gives each test a fresh world and a new player.
 * Every balance is read before the request, and the expected change is stated relative to it. Keep
 * and ServerKeep read the same first-floor keep upgrade from the client and the server side.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using StubServer;
using Xunit;

public class HomeCastleTests
{
	public HomeCastleTests() { Harness.Reset(); Harness.Login(); }

	private static Upgradeable Keep() { return CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Keep).GetFloorInfo(0).schemaBuildingFloors.current; }

	private static JObject ServerKeep() { return (JObject)Harness.Me.Data["buildings"]["Keep"][0]["current"]; }

	[Fact]
	public void KeepUpgradeIsPaidStartedAndFinishedByAHurry()
	{
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver), gold = CacheTeamInfo.GetBankBalance(Currency.Gold);

		Assert.True(Harness.Run(new UpgradeBuildingRequest(BuildingType.Keep, 0)));
		Assert.Equal(silver - 500, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Assert.Equal(silver - 500, (int)Harness.Me.Data["bankBalances"]["silver"]);
		// An upgradeRatio above zero on both sides marks the upgrade as started but not yet
		// finished.
		Assert.True(Keep().upgradeRatio > 0f);
		Assert.True((float)ServerKeep()["upgradeRatio"] > 0f);

		// The client passes the hurry's price in, and the server is expected to take exactly these
		// 7 gold.
		Assert.True(Harness.Run(new HurryBuildingRequest(BuildingType.Keep, 0, new Price(Currency.Gold, 7))));
		Assert.Equal(2, Keep().level);
		Assert.Equal(2, (int)ServerKeep()["level"]);
		Assert.Equal(gold - 7, CacheTeamInfo.GetBankBalance(Currency.Gold));
		Assert.Equal(gold - 7, (int)Harness.Me.Data["bankBalances"]["gold"]);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void UpgradeRefusedForLackOfSilverFailsAndDesyncs()
	{
		// Only the server's silver drops to 10. The client still believes it has enough and sends
		// the upgrade, which the server refuses at its 500 cost.
		Harness.Me.Data["bankBalances"]["silver"] = 10;

		Assert.False(Harness.Run(new UpgradeBuildingRequest(BuildingType.Keep, 0)));
		// A refused request does not throw. It is recorded as a RequestFailed desync.
		Assert.Equal(DesyncErrorType.RequestFailed, CentralCache.GetDesyncErrorType());
	}

	[Fact]
	public void ResearchIsPaidAndStarted()
	{
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver);

		Assert.True(Harness.Run(new UpgradeResearchRequest(WarmasterResearch.Archer)));
		Assert.Equal(silver - 300, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Assert.Equal(silver - 300, (int)Harness.Me.Data["bankBalances"]["silver"]);
		Assert.True(CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Archer).schemaResearch.current.upgradeRatio > 0f);
		Assert.True((float)Harness.Me.Data["researches"]["archer"]["current"]["upgradeRatio"] > 0f);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void PremiumUpgradeCostsBothSidesTheClientsPrice()
	{
		int gold = CacheTeamInfo.GetBankBalance(Currency.Gold);
		// The time's gold and the silver cost in gold: 2 minutes and 500 silver, 1 + 50.
		int price = TBTable.Info.Building.GetBuildingNextLvl(Keep()).GetHurryUpgradePrice().amount;

		// The premium upgrade finishes at once, so the keep reads level 2 right after the request.
		// The gold taken must equal the price the client computed from its table.
		Assert.True(Harness.Run(new UpgradeBuildingPremiumRequest(BuildingType.Keep, 0)));
		Assert.Equal(2, (int)ServerKeep()["level"]);
		Assert.Equal(gold - price, CacheTeamInfo.GetBankBalance(Currency.Gold));
		Assert.Equal(gold - price, (int)Harness.Me.Data["bankBalances"]["gold"]);
	}

	[Fact]
	public void CollectingSilverTakesWhatEveryFloorMadeUpToItsStorage()
	{
		// Two hours since the first floor (level 1: 100 an hour) was emptied; the others are not built.
		((JArray)Harness.Me.Data["lastCollected"]["silver"])[0] = GameState.Now(-7200);
		int silver = (int)Harness.Me.Data["bankBalances"]["silver"];

		CollectRequest collect = new CollectRequest(Currency.Silver, 10);
		Assert.True(Harness.Run(collect));
		// Two hours at 100 an hour gives 200, and the unbuilt floors add nothing.
		Assert.Equal(200, collect.currencyValue);
		Assert.Equal(silver + 200, (int)Harness.Me.Data["bankBalances"]["silver"]);
		// The server's Silvermint record holds four floors, built or not.
		Assert.Equal(4, ((JArray)Harness.Me.Data["buildings"]["Silvermint"]).Count);
		// Even floor index 3, which is not built, has its client collect time reset to within a
		// minute of now.
		Assert.True((TimeUtil.GetCorrectedUTCNow() - CacheTeamInfo.GetCollectTime(Currency.Silver, 3)).TotalSeconds < 60);
	}

	[Fact]
	public void HiringTheSecondBuilderPaysItsPriceOnBothSides()
	{
		int gold = CacheTeamInfo.GetBankBalance(Currency.Gold), price = CacheBuilders.GetNextBuilderPrice();

		// Going by the test's name and the count of 2 afterwards, this is the second builder, and
		// the client's table prices it at 50 gold.
		Assert.Equal(50, price);
		Assert.True(Harness.Run(new HireNewBuilder(new Price(Currency.Gold, price))));
		Assert.Equal(2, CacheBuilders.GetAvailableBuildersCount());
		Assert.Equal(2, (int)Harness.Me.Data["numOfBuilders"]);
		Assert.Equal(gold - 50, CacheTeamInfo.GetBankBalance(Currency.Gold));
		Assert.Equal(gold - 50, (int)Harness.Me.Data["bankBalances"]["gold"]);
	}

	[Fact]
	public void AHiredMercenaryIsPaidAndOwnedOnTheServer()
	{
		MercenaryListRequest list = new MercenaryListRequest();
		Assert.True(Harness.Run(list));
		// The first offer the server listed is used, and its own price drives both balance checks.
		SchemaMercenary offer = list.mercenaryList[0];
		int gold = CacheTeamInfo.GetBankBalance(Currency.Gold);

		Assert.True(Harness.Run(new BuyMercenaryRequest(offer)));
		Assert.Equal(gold - offer.GetPrice().amount, CacheTeamInfo.GetBankBalance(Currency.Gold));
		Assert.Equal(gold - offer.GetPrice().amount, (int)Harness.Me.Data["bankBalances"]["gold"]);
		// Single requires exactly one server entry with the offer's id.
		Assert.True((bool)Harness.Me.Data["playerMercenaries"].Single(m => (string)m["_id"] == offer._id)["owned"]);
	}

	[Fact]
	public void TheShopsEventPetIsBoughtAtItsTablePrice()
	{
		const string shop = "petshopPopup(Clone)/";
		// Drives the game through its start script instead of calling requests directly. The
		// script closes the starter offer, opens the pet shop and buys its first pet, then waits
		// for the gold label to read 50 and dumps the server's balances and pets.
		string output = StartTests.Start("--skip-tutorial --frames 1200", "wait HomeCastle\nframes 300\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 60\n"
			+ "touch 100 300 29\nframes 60\ntouch HomeCastle(Clone)/Petshop/Button\nwait " + shop + "contentList/scrollList/petShopContent(Clone)/_buyButton\n"
			+ "press " + shop + "contentList/scrollList/petShopContent(Clone)/_buyButton\nwait " + shop + "teamDisplay/_xButton\n"
			+ "wait homeCastleHUD(Clone)/GoldHUD/amountLabel \"50\"\nscreen\nserver bankBalances\nserver playerPets\n");
		Assert.Contains(shop + "contentList/scrollList/petShopContent(Clone)/classTitle: text \"Barbarian Hound\"", output);
		Assert.Contains("GoldHUD/amountLabel: text \"50\"", output);
		// The serialized server balances end with gold 50, matching the HUD.
		Assert.Contains("\"gold\":50}", output);
		Assert.Matches("server playerPets: \\[.*\\{\"petType\":\"Barbarian\",[^}]*\"owned\":true\\}", output);
	}
}
