// What the device and the developer do around the game, through the start (see StartTests): the graphics quality the
// device's memory allows, the analytics plug-in's events, rewarded videos from the shop, local notifications while the
// app is away, and a developer tool in its development scene.
using System.Text.RegularExpressions;
using Xunit;

public class DeviceTests
{
	private const string Home = "wait HomeCastle\nframes 150\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 30\n";

	[Fact]
	public void TheGraphicsQualityIsChosenFromTheDevicesMemory()
	{
		Match chosen = Regex.Match(StartTests.Start("--frames 2", ""), @"System Memory Size:(\d+)\s+\[GAME_MANAGER\] GFXQuality: (\w+)");
		Assert.Equal(int.Parse(chosen.Groups[1].Value) >= 700 ? "Extreme" : "Low", chosen.Groups[2].Value);
	}

	[Fact]
	public void ANewUsersFirstPlayAndRegistrationReachTheAnalytics()
	{
		string output = StartTests.Start("--skip-tutorial --frames 400", "wait HomeCastle\nscreen\n");
		Assert.Matches(@"/players/(\w+)/login/[\s\S]*> screen\s[\s\S]*analytics: MJ_First_Play \{OS=[\s\S]*analytics: MJ_Register \{UserID=\1", output);
	}

	[Fact]
	public void FiveRewardedVideosFromTheShopEarnTheTablesGoldToCollect()
	{
		const string offers = "goldSellerPopup(Clone)/contentList/scrollList/goldSellerContent(Clone)[0]/_specialOffersButtons", reward = "wait videoAdsPopup(Clone)/_rewardLabel ";
		string output = StartTests.Start("--skip-tutorial --frames 1000", Home + "press homeCastleHUD(Clone)/GoldHUD/moreButton\nwait " + offers + "\npress " + offers + "\n"
			+ reward + "\"0\"\n" + string.Concat(System.Linq.Enumerable.Repeat("press videoAdsPopup(Clone)/_watchVideoButton\nframes 10\n", 5)) + reward + "\"1\"\nscreen\n"
			+ "press videoAdsPopup(Clone)/_collectButton\nwait homeCastleHUD(Clone)/GoldHUD/amountLabel \"101\"\nscreen\n");
		Assert.Matches("> screen\\s[\\s\\S]*_rewardLabel: text \"1\"[\\s\\S]*VideoAdsCollectPrizeRequest completed[\\s\\S]*GoldHUD/amountLabel: text \"101\"", output);
	}

	[Fact]
	public void PausingTheAppSchedulesTheGamesNotificationsAndResumingClearsThem()
	{
		string output = StartTests.Start("--skip-tutorial --frames 1200", Home + "pause\nframes 2\nscreen\nresume\nframes 2\nscreen\n");
		string[] screens = output.Split(new[] { "> screen" }, System.StringSplitOptions.None);
		Assert.Matches("notification in \\d+ s: \"Your Silver Mint is full!", screens[1]);
		Assert.DoesNotContain("notification in", screens[2]);
	}

	[Fact]
	public void TheServerTesterReachesTheServerFromItsDevelopmentScene()
	{
		// The tool draws its buttons again once an answer came, so the second click waits for the first answer.
		string output = StartTests.Start("--skip-tutorial --frames 1000", Home + "scene ServerTester\nframes 3\ngui */200\nframes 1\ngui */500\n");
		Assert.Matches("result OK[\\s\\S]*error InternalServerError", output);
	}
}
