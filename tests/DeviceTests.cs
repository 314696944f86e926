// What the device and the developer do around the game, through the start (see StartTests): rewarded videos from the
// shop, local notifications while the app is away, and a developer tool in its development scene.
using Xunit;

public class DeviceTests
{
	private const string Home = "wait HomeCastle\nframes 150\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 30\n";

	[Fact]
	public void FiveRewardedVideosFromTheShopEarnTheTablesGoldToCollect()
	{
		string watch = "press videoAdsPopup(Clone)/_watchVideoButton\nframes 10\n";
		string output = StartTests.Start("--skip-tutorial --frames 2000", Home + "press homeCastleHUD(Clone)/GoldHUD/moreButton\nframes 100\n"
			+ "press goldSellerPopup(Clone)/contentList/scrollList/goldSellerContent(Clone)[0]/_specialOffersButtons\nframes 60\n"
			+ watch + watch + watch + watch + watch + "frames 180\nscreen\npress videoAdsPopup(Clone)/_collectButton\nframes 60\nscreen\n");
		Assert.Matches("_rewardLabel: text \"1\"[\\s\\S]*VideoAdsCollectPrizeRequest completed[\\s\\S]*GoldHUD/amountLabel: text \"101\"", output);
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
		string output = StartTests.Start("--skip-tutorial --frames 1200", Home + "scene ServerTester\nframes 3\ngui */200\nframes 30\ngui */500\nframes 30\n");
		Assert.Matches("result OK[\\s\\S]*error InternalServerError", output);
	}
}
