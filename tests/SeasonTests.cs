// The seasons in the home castle as a player meets them from the start (see StartTests): the themed season's totem
// and the guild war winners' banner.
using System.Linq;
using Xunit;

public class SeasonTests
{
	[Fact]
	public void TotemsPopupShowsTheThemedSeasonsBannerAndTheTimeLeft()
	{
		// A new player's castle is laid out before the login brings the season: the totem stands from the second
		// entry (back from the map), a few steps to the left.
		string output = StartTests.Start("--skip-tutorial --frames 1400", "wait HomeCastle\nframes 150\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 60\n"
			+ "touch 100 300 60\nwait PlayerGroupHolder\npress worldMapHUD/_focusCastleButton\nframes 60\ntouch 480 320\nwait HomeCastle\n"
			+ "frames 100\ntouch 100 300 1\nframes 30\ntouch 100 300 3\nframes 100\ntouch AdditiveSceneEventTotemDruidic\n"
			+ "wait themedSeasonSetPopupPrefab(Clone)/_bannerAnchor/themedSeasonBannerEventDruidic(Clone)\nscreen\n");
		Assert.Matches("> screen\\s[\\s\\S]*themedSeasonSetPopupPrefab\\(Clone\\)/_timeLabel: text \"Ends in: \\d+d", output);
	}

	[Fact]
	public void WarWinnersBannerShowsTheBestGuildsRowsWithTheirLeaderBestPlayerAndGoldEarned()
	{
		// The data's one guild fills the first row; the popup's other rows are hidden.
		string output = StartTests.Start("--skip-tutorial --frames 1100", "wait HomeCastle\nframes 150\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 60\n"
			+ "touch 100 300 10\nframes 30\n" + string.Concat(Enumerable.Repeat("touch 100 300 5\nframes 30\n", 4))
			+ "touch HomeCastle(Clone)/GuildWarWinners\nwait endSeasonPopup(Clone)/Row0/_guildName \"Founders\"\nscreen\n");
		Assert.Matches("> screen\\s[\\s\\S]*Row0/_honorValue: text \"100\"\\s+\\S+_positionValue: text \"1\"\\s+\\S+_leaderName: text \"Founder\"\\s+\\S+_topPlayerName: text \"Founder\"\\s+"
			+ "\\S+GoldEarned/_goldEarnedValue: text \"\\d+\"", output);
		Assert.DoesNotContain("endSeasonPopup(Clone)/Row1", output);
	}
}
