using System;
using System.Collections.Generic;
using System.Linq;
using StubServer;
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

		popup.Init();
		Assert.True(Harness.Until(() => popup._scrollList.Count >= 4));
		// Other tests' players are ranked too: the data's players are in the server's order, the player at the server's rank.
		List<Player> order = Harness.Server.State.Players.OrderByDescending(p => (int)p.Data["honor"]).ToList();
		string[] rows = Rows(popup._scrollList).Split(new[] { ", " }, StringSplitOptions.None);
		foreach (Player p in order.Where(p => new[] { "Founder", "Rowena", "Osric" }.Contains((string)p.Login["username"])).Concat(new[] { Harness.Me }))
			Assert.Contains((order.IndexOf(p) + 1) + " " + p.Login["username"] + " " + p.Data["honor"] + (p == Harness.Me ? " *" : ""), rows);
		Assert.Single(rows, r => r.EndsWith("*"));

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
