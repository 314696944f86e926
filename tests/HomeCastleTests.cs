using Newtonsoft.Json.Linq;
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
		Assert.True(Keep().upgradeRatio > 0f);
		Assert.True((float)ServerKeep()["upgradeRatio"] > 0f);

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
		Harness.Me.Data["bankBalances"]["silver"] = 10;

		Assert.False(Harness.Run(new UpgradeBuildingRequest(BuildingType.Keep, 0)));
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
}
