// The ranking popup as a player opens it from the world map's button (see StartTests).
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RankingTests
{
	/// <summary>The ranking's rows on a screen: position, name, honor.</summary>
	private static string[] Rows(string screen)
	{
		return Regex.Matches(screen, "_positionLabel: text \"(\\d+)\"\\s+\\S+_nameLabel: text \"([^\"]*)\"\\s+\\S+_honorLabel: text \"(\\d+)\"")
			.Cast<Match>().Select(m => m.Groups[1] + " " + m.Groups[2] + " " + m.Groups[3]).ToArray();
	}

	[Fact]
	public void RankingPopupListsThePlayersWithThePlayersOwnRankTheGuildsAndTheHallOfFame()
	{
		// The data's players, then the new one highlighted (the first screen waits for it), the data's guild, its hall of fame card;
		// once the player has a guild of its own, the card, on a later visit to the map, opens the winner's guild.
		const string popup = "rankingPopup(Clone)/", cell = popup + "_scrollList/rankingCell(Clone)", create = "noGuildPopupController(Clone)/_createGuildTab/";
		const string card = popup + "_hallOfFameTab/_scrollList/seasonWinnerContent(Clone)";
		string output = StartTests.Start("--skip-tutorial --frames 1250", "wait HomeCastle\nframes 150\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 60\n"
			+ "touch 100 300 60\nwait WorldMap\npress worldMapHUD/_rankingButton\nwait " + cell + "[3]/_highlight\nscreen\n"
			+ "press " + popup + "_guildsTabButton\nwait " + cell + "/_nameLabel \"Founders\"\nscreen\n"
			+ "press " + popup + "_hallOfFameTabButton\nwait " + card + "\nscreen\n"
			+ "press " + popup + "_closeButton\npress worldMapHUD/_guildButton\nwait noGuildPopupController(Clone)/CreateTab\nframes 100\npress noGuildPopupController(Clone)/CreateTab\n"
			+ "frames 20\npress " + create + "_guildCrestButton\nframes 20\npress " + create + "_guildCrestPopupAnchor/crestPopup(Clone)/OkButton\nframes 20\n"
			+ "type " + create + "_guildNameTextField Knights\npress " + create + "_createButton\nwait guildPopupController(Clone)/_closeButton\npress guildPopupController(Clone)/_closeButton\n"
			+ "press worldMapHUD/_focusCastleButton\nframes 60\ntouch 480 320\nwait HomeCastle\nframes 60\ntouch 100 300 60\nwait PlayerGroupHolder\n"
			+ "press worldMapHUD/_rankingButton\nwait " + popup + "_hallOfFameTabButton\npress " + popup + "_hallOfFameTabButton\nwait " + card + "\npress " + card + "/_checkButton\n"
			+ "wait guildPopupController(Clone)/_guildNameLabel \"Founders\"\n");
		string[] screens = output.Split(new[] { "> screen" }, System.StringSplitOptions.None);
		Assert.True(screens.Length == 4, output);
		Assert.Equal(new[] { "1 Founder 100", "2 Rowena 40", "3 Osric 10" }, Rows(screens[1]).Take(3));
		Assert.Matches("^4 .* 0$", Rows(screens[1]).Last());
		Assert.Equal(new[] { "1 Founders 100" }, Rows(screens[2]));
		Assert.Matches("_leaderLabel: text \" Founder \"[\\s\\S]*_guildNameLabel: text \"Founders\"", screens[3]);
		Assert.Matches("_checkButton\\s[\\s\\S]*guilds/g0/[\\s\\S]*guildPopupController\\(Clone\\)/_guildNameLabel: text \"Founders\"", screens[3]);
	}
}
