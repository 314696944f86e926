// The herald's mission as a player plays it from the start (see StartTests): accepted, done in the castle, completed.
using System.Linq;
using Xunit;

public class MissionTests
{
	private const string Herald = "Herald(Clone)._missionPopup.", Keep = "keepPopup(Clone)/contentList/scrollList/keepContent(Clone)/";

	/// <summary>The team walks four steps (a finger held on the edge: right 900, left 60).</summary>
	private static string Walk(int x)
	{
		return string.Concat(Enumerable.Repeat("touch " + x + " 300 3\nframes 60\n", 4));
	}

	[Fact]
	public void HeraldsMissionAcceptedDoneInTheCastleAndCompletedPaysItsRewardAndHandsOnTheNext()
	{
		// The accepted popup closes showing nothing new, so the walk back waits a little first.
		string output = StartTests.Start("--skip-tutorial --frames 1900", "wait HomeCastle\nframes 300\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 100\n"
			+ Walk(900) + "touch Herald(Clone)\nwait " + Herald + "_action \"Accept\"\npress " + Herald + "_advanceButton\nframes 100\n"
			+ Walk(60) + "touch HomeCastle(Clone)/Keep/Button\nwait " + Keep + "_buyButton\npress " + Keep + "_buyButton\n"
			+ "wait " + Keep + "ongoingNode/_progressBar/statusLabel\npress keepPopup(Clone)/topBar/button\n"
			+ Walk(900) + "touch Herald(Clone)\nwait " + Herald + "_action \"Complete\"\npress " + Herald + "_advanceButton\n"
			+ "wait homeCastleHUD(Clone)/StoneHUD/amountLabel \"2050\"\nserver missions\nserver bankBalances\ntouch Herald(Clone)\nwait " + Herald + "_action \"Accept\"\nscreen\n");
		Assert.Matches(@"AcceptNewMissionRequest completed successfully[\s\S]*BuyArchersKeepRequest completed successfully[\s\S]*CompleteMissionRequest completed successfully", output);
		Assert.Contains("StoneHUD/amountLabel: text \"2050\"", output);
		Assert.Contains("server bankBalances: {\"stone\":2050,", output);
		Assert.Matches(@"server missions: \[\{[^\]]*""text"":""Win a quest""[\s\S]*> screen\s[\s\S]*_missionPopup._text: text ""Win a quest""[\s\S]*_missionPopup._action: text ""Accept""", output);
		Assert.DoesNotContain("Exception", output);
	}
}
