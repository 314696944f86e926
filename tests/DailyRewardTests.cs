using Newtonsoft.Json.Linq;
using Xunit;

public class DailyRewardTests
{
	public DailyRewardTests() { Harness.Reset(); }

	[Fact]
	public void ARegisteredPlayerClaimsTheDaysPrizeOnceADay()
	{
		// The new device's own login has none; the registered player's login has one due.
		Assert.False((bool)JObject.Parse(Harness.Server.AnonLoginJson())["login"]["hasDailyReward"]);
		Harness.Login();
		Assert.True(CentralCache.info.HasDailyReward());
		JObject bank = (JObject)Harness.Me.Data["bankBalances"].DeepClone();

		Assert.True(Harness.Run(new UseDailyRewardRequest()));
		// Day 1 is a Treasure chest: its lottery draws one of the Treasure's resources.
		LootBag loot = CentralCache.info.DailyReward;
		Assert.Equal(BagTypes.Treasure, loot.type);
		Assert.Contains(loot.Item, new[] { SurpriseItem.Silver, SurpriseItem.Stone });
		string resource = loot.Item.ToString().ToLowerInvariant();
		Assert.Equal((int)bank[resource] + 100, (int)Harness.Me.Data["bankBalances"][resource]);
		Assert.Equal(1, (int)Harness.Me.Data["lastDailyRewardDay"]);

		// Claimed today: no other is due.
		Assert.False(Harness.Run(new UseDailyRewardRequest()));
		Assert.Equal(1, (int)Harness.Me.Data["lastDailyRewardDay"]);
	}
}
