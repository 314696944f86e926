using System.Linq;
using UnityEngine;
using Xunit;

public class RankingTests
{
	public RankingTests() { Harness.Reset(); Harness.Login(); }

	private static string Rows(UIScrollList list)
	{
		return string.Join(", ", Enumerable.Range(0, list.Count).Select(i => list.GetItem(i).gameObject.GetComponent<RankingCell>())
			.Select(c => c._positionLabel.Text + " " + c._nameLabel.Text + " " + c._honorLabel.Text + (c._highlight.active ? " *" : "")));
	}

	[Fact]
	public void RankingPopupListsThePlayersWithThePlayersOwnRankTheGuildsAndTheHallOfFame()
	{
		RankingCell cell = Harness.Authored<RankingCell>(c =>
		{
			c.gameObject.AddComponent<UIListItem>();
			c._highlight = new GameObject("highlight");
			c._highlight.transform.parent = c.transform;
			foreach (string label in new[] { "_positionLabel", "_nameLabel", "_honorLabel" })
			{
				SpriteText text = new GameObject(label).AddComponent<SpriteText>();
				text.transform.parent = c.transform;
				typeof(RankingCell).GetField(label).SetValue(c, text);
			}
		});
		Harness.Authored<MapPrefabBank>(b => b.rankingCell = cell);
		SeasonWinnerContent card = Harness.Authored<SeasonWinnerContent>(c => c._guildCrestIcon = new GameObject("crest").AddComponent<MeshRenderer>().gameObject.AddComponent<GuildCrest>());
		card.gameObject.AddComponent<UIListItem>();
		RankingPopup popup = Harness.Authored<RankingPopup>(p => { });
		popup._hallOfFameTab._scrollList._itemPrefab = card.gameObject;
		string me = (string)Harness.Me.Login["username"];

		popup.Init();
		Assert.True(Harness.Until(() => popup._scrollList.Count >= 4));
		string[] rows = Rows(popup._scrollList).Split(',');
		Assert.Equal("1 Founder 100, 2 Rowena 40, 3 Osric 10", string.Join(",", rows.Take(3)));
		int rank = Harness.Server.State.Players.OrderByDescending(p => (int)p.Data["honor"]).ToList().IndexOf(Harness.Me) + 1;
		Assert.Equal(" " + rank + " " + me + " 0 *", rows.Single(r => r.EndsWith("*")));

		popup._guildsTabButton.SimulatePress();
		Assert.True(Harness.Until(() => popup._scrollList.Count > 0 && popup._scrollList.GetItem(0).gameObject.GetComponent<RankingCell>()._nameLabel.Text == "Founders"));
		Assert.StartsWith("1 Founders 100", Rows(popup._scrollList));

		popup._hallOfFameTabButton.SimulatePress();
		Assert.True(Harness.Until(() => popup._hallOfFameTab._scrollList.Count == 1));
		SeasonWinnerContent winner = popup._hallOfFameTab._scrollList.GetItem(0).gameObject.GetComponent<SeasonWinnerContent>();
		Assert.Equal("Founders 0  Founder ", winner._guildNameLabel.Text + winner._seasonLabel.Text + winner._leaderLabel.Text);
		Assert.Empty(Harness.Exceptions);
	}
}
