/*
 * Runs one test with a logged-in new player. A silver bag adds its value, and a bag worth the
 * whole limit leaves the balance exactly at the limit. A Nothing bag changes no silver, and a
 * scroll bag adds one scroll of the named kind and rarity.
 */
using JsonFx.Json;
using Xunit;

// A reward bag as the server sends it (LootBag read by the game's JSON reader): what it puts in the player's caches.
public class LootTests
{
	static LootBag Bag(string json) { return JsonReader.Deserialize<LootBag>(json); }

	[Fact]
	public void LootGoesToItsCacheAndCurrencyNotPastTheBankLimit()
	{
		Harness.Reset();
		Harness.Login();
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver), limit = CacheTeamInfo.GetBankLimit(Currency.Silver);

		LootBag loot = Bag("{\"type\":1,\"item\":\"Silver\",\"desc\":{\"value\":100}}");
		Assert.Equal(SurpriseItem.Silver, loot.Item);
		loot.UpdateCaches();
		Assert.Equal(silver + 100, CacheTeamInfo.GetBankBalance(Currency.Silver));

		// The balance already holds its start plus 100, so adding the full limit on top must stop
		// at the limit instead of going past it.
		Bag("{\"type\":1,\"item\":\"Silver\",\"desc\":{\"value\":" + limit + "}}").UpdateCaches();
		Assert.Equal(limit, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Bag("{\"type\":1,\"item\":\"Nothing\",\"desc\":{\"value\":5}}").UpdateCaches();
		Assert.Equal(limit, CacheTeamInfo.GetBankBalance(Currency.Silver));

		int scrolls = CacheScrolls.ScrollCount(ScrollAsset.scrollHeroDmg, ScrollType.Superior);
		Bag("{\"type\":2,\"item\":\"Scroll\",\"desc\":{\"scrollDesc\":{\"scrollName\":\"scrollHeroDmg\",\"rarity\":\"Superior\"}}}").UpdateCaches();
		Assert.Equal(scrolls + 1, CacheScrolls.ScrollCount(ScrollAsset.scrollHeroDmg, ScrollType.Superior));
		Assert.Empty(Harness.Exceptions);
	}
}
