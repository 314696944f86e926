using Newtonsoft.Json.Linq;
using Xunit;

public class DailyRewardTests
{
	public DailyRewardTests() { Harness.Reset(); }

	[Fact]
	public void ARegisteredPlayerClaimsTheDaysPrizeIntoTheBank()
	{
		Harness.Login();
		Assert.True(CentralCache.info.HasDailyReward());
		JObject bank = (JObject)Harness.Me.Data["bankBalances"].DeepClone();

		Assert.True(Harness.Run(new UseDailyRewardRequest()));
		// Day 1 is a Treasure chest: its lottery draws one of the Treasure's resources, the prize the bank holds now.
		LootBag loot = CentralCache.info.DailyReward;
		Assert.Equal(BagTypes.Treasure, loot.type);
		Assert.Contains(loot.Item, new[] { SurpriseItem.Silver, SurpriseItem.Stone });
		string resource = loot.Item.ToString().ToLowerInvariant();
		Assert.Equal((int)bank[resource] + (int)loot.Value, (int)Harness.Me.Data["bankBalances"][resource]);
	}
}
