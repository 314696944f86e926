using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SeasonTests
{
	public SeasonTests() { Harness.Reset(); Harness.Login(); }

	[Fact]
	public void TotemsPopupShowsTheThemedSeasonsBannerAndTheTimeLeft()
	{
		Harness.Authored<BannerBankManager>(bank => bank._themedSeasonSetBanners = Enum.GetNames(typeof(Weather)).Select(w => BattleRig.Prefab(w, typeof(SimpleSprite))).ToArray());

		ThemedSeasonPopup popup = Harness.Authored<ThemedSeasonPopup>(p => p._isThemedSetItemPopup = true);

		Assert.StartsWith("Ends in: ", popup._timeLabel.Text);
		Assert.Equal(Weather.EventDruidic + "(Clone)", popup._bannerAnchor.GetChild(0).name);
	}

	private static JObject Guild(string name, int honor, params string[] members)
	{
		JArray ordinaries = new JArray(members.Skip(1).Select((m, i) => new JObject { { "playerId", m }, { "username", m }, { "honor", honor - i - 1 } }));
		return new JObject
		{
			{ "_id", name }, { "guildName", name }, { "honorPoints", honor }, { "crest", new JObject { { "backIndex", 0 }, { "frontIndex", 0 }, { "colorIndex", 0 } } },
			{ "leader", new JObject { { "playerId", members[0] }, { "username", members[0] }, { "honor", 1 } } }, { "guardians", new JArray() }, { "ordinaries", ordinaries }
		};
	}

	[Fact]
	public void SeasonResultsListTheGuildsBestByHonorWithTheirLeaderBestPlayerAndGoldEarned()
	{
		foreach (JObject guild in new[] { Guild("Third", 500, "c"), Guild("First", 900, "a1", "a2"), Guild("Fourth", 1, "d"), Guild("Second", 700, "b") })
			Harness.Server.State.Guilds[(string)guild["_id"]] = guild;
		EndSeasonPopup popup = Harness.Authored<EndSeasonPopup>(p => p._contents = Enumerable.Range(0, 3).Select(i => Harness.Authored<EndSeasonContent>(row =>
			row._guildCrest = new GameObject("crest").AddComponent<MeshRenderer>().gameObject.AddComponent<GuildCrest>())).ToArray());

		popup.Init();

		Assert.True(Harness.Until(() => popup._contents[2]._guildName.Text != ""));
		Assert.Equal(new[] { "1 First 900 a1 a2 270", "2 Second 700 b b 100", "3 Third 500 c c 50" }, popup._contents.Select(row =>
			string.Join(" ", row._positionValue.Text, row._guildName.Text, row._honorValue.Text, row._leaderName.Text, row._topPlayerName.Text, row._goldEarnedValue.Text)));
		foreach (string id in new[] { "First", "Second", "Third", "Fourth" }) Harness.Server.State.Guilds.Remove(id);
		Assert.Empty(Harness.Exceptions);
	}
}
