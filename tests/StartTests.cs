// The start, as the README runs it (its own process, as the host would be): the game comes up on the engine
// stand-in against the server stand-in, and its own flow takes a new user from the login screen on.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
	/// <summary>Runs the start with the arguments and the typed input (signIn: the Play Services player signed in on the
	/// device); its output, then what it logged as errors, after it ended with code 0.</summary>
	/// <summary>Start on a copy of the game data whose new player (player.json) has one text replaced.</summary>
	internal static string StartWithPlayer(string from, string to, string args, string input)
	{
		string data = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		try
		{
			foreach (string file in Directory.GetFiles(BattleRig.DataDir)) File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
			string player = Path.Combine(data, "player.json");
			File.WriteAllText(player, File.ReadAllText(player).Replace(from, to));
			return Start(args + " --data " + data, input);
		}
		finally { Directory.Delete(data, true); }
	}

	internal static string Start(string args, string input, string signIn = null)
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Start.exe");
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + args + " --speed 10")
		{
			WorkingDirectory = Path.GetDirectoryName(BattleRig.DataDir),
			RedirectStandardOutput = true,
			RedirectStandardInput = true,
			RedirectStandardError = true,
			UseShellExecute = false
		};
		if (signIn != null)
		{
			start.EnvironmentVariables["GAME_SIGNIN_PLAYER_ID"] = signIn;
			start.EnvironmentVariables["GAME_SIGNIN_PLAYER_NAME"] = signIn;
		}
		using (Process run = Process.Start(start))
		{
			System.Threading.Tasks.Task<string> errors = run.StandardError.ReadToEndAsync();
			run.StandardInput.Write(input);
			run.StandardInput.Close();
			string output = run.StandardOutput.ReadToEnd() + errors.Result;
			run.WaitForExit();
			Assert.True(run.ExitCode == 0, output);
			return output;
		}
	}

	/// <summary>The typed input that opens the player's profile in the home castle and renames the player.</summary>
	private const string Rename = "wait HomeCastle\nframes 300\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 100\n"
		+ "press homeCastleHUD(Clone)/playerInfoHUD/_playerProfileButton\nwait playerAccountPopup(Clone)/_renameButton\nframes 60\n"
		+ "press playerAccountPopup(Clone)/_renameButton\nframes 30\nclear playerAccountPopup(Clone)/_usernameField {0}\n"
		+ "press playerAccountPopup(Clone)/_confirmButton\n";

	[Fact]
	public void NewUserGoesFromTheLoginScreenThroughTheTutorialBattleToTheHomeCastle()
	{
		// The new user's input, as the README's example types it.
		string output = Start("--until HomeCastle --frames 9000", File.ReadAllText(Path.Combine(Path.GetDirectoryName(BattleRig.DataDir), "start", "newuser.txt")));
		Assert.Matches(@"state LoginScreen[\s\S]*constants-A\.sig[\s\S]*state TutorialBattle[\s\S]*state HomeCastle", output);
	}

	[Fact]
	public void HomeTutorialLeadsFromTheTruceIntoTheBarracksToHealTheHeroesAndOnToTheBalloon()
	{
		string save = Path.Combine(Path.GetTempPath(), "game-hometutorial-" + Guid.NewGuid().ToString("N"));
		try
		{
			// A registered player whose battle tutorial the server has recorded done; the second start plays the rest.
			Start("--skip-tutorial --until HomeCastle --frames 1200 --save " + save, "");
			string heal = "barracksPopup(Clone)/contentList/scrollList/armoryContent(Clone)[{0}]/_lifeBar/_healButton";
			Func<int, string> healed = i => "\nwait " + string.Format(heal, i).Replace("_healButton", "_timeLabel \"FULL\"") + "\npress ";
			string output = Start("--frames 1000 --save " + save, "wait tutorialDialogRight(Clone)/_advanceButton\nscreen\npress tutorialDialogRight(Clone)/_advanceButton\n"
				+ "wait tutorialDialogLeft(Clone)/_action\nframes 100\nscreen\ntouch 100 300 8\nframes 200\ntouch HomeCastle(Clone)/Armory/Button\nwait " + string.Format(heal, 1)
				+ "\npress " + string.Format(heal, 1) + healed(1) + string.Format(heal, 2) + healed(2) + string.Format(heal, 6) + healed(6) + "barracksPopup(Clone)/topBar/button\n"
				+ "wait tutorialDialogLeft(Clone)/_action \"Leave the city: TAP the balloon\"\nscreen\n");
			Assert.Matches(@"You earned a 72h Truce[\s\S]*Tap to enter the Barracks[\s\S]*inventory/armory[\s\S]*(chars/restoration[\s\S]*){3}_action: text ""Leave the city: TAP the balloon", output);
		}
		finally { Directory.Delete(save, true); }
	}

	[Fact]
	public void ASecondStartOnTheSameSaveLogsTheSamePlayerInWithWhatTheFirstChanged()
	{
		string save = Path.Combine(Path.GetTempPath(), "game-relogin-" + Guid.NewGuid().ToString("N"));
		try
		{
			Assert.Contains("nameLabel: text \"Galahad\"", Start("--skip-tutorial --frames 1200 --save " + save, string.Format(Rename, "Galahad")
				+ "wait homeCastleHUD(Clone)/playerInfoHUD/nameLabel \"Galahad\"\nscreen\n"));
			string second = Start("--skip-tutorial --frames 700 --save " + save, "wait homeCastleHUD(Clone)/playerInfoHUD/nameLabel \"Galahad\"\nscreen\n");
			Assert.DoesNotContain("/players/register", second);
			Assert.Matches("> screen\\s[\\s\\S]*nameLabel: text \"Galahad\"", second);
		}
		finally { Directory.Delete(save, true); }
	}

	[Fact]
	public void ASignInOnAnotherAccountShowsTheConflictAndANewGameEndsInANewAccount()
	{
		string save = Path.Combine(Path.GetTempPath(), "game-conflict-" + Guid.NewGuid().ToString("N"));
		try
		{
			Assert.Contains("/players/register/playservices", Start("--skip-tutorial --until HomeCastle --frames 1200 --save " + save, "", "g-1"));
			string second = Start("--skip-tutorial --until HomeCastle --frames 1500 --save " + save, "wait LoginScreen/accountConflictPopup\nscreen\n"
				+ "press LoginScreen/accountConflictPopup/_remoteAccount/_choosebutton\n", "g-2");
			Assert.Matches(@"_localAccount/_gameCenterName: text ""g-1""[\s\S]*_remoteAccount/_gameCenterName: text ""g-2""[\s\S]*/players/register/playservices[\s\S]*state HomeCastle", second);
		}
		finally { Directory.Delete(save, true); }
	}

	[Fact]
	public void TutorialBIsPlayedFromCollectingTheSilverOn()
	{
		// The game data with the new player on tutorial version B.
		string output = StartWithPlayer("\"tutorialVersion\": 0,", "\"tutorialVersion\": 1,", "--frames 700", "wait TutorialBattle\nframes 100\nscreen\ntouch 100 300 80\nframes 30\nscreen\n");
		Assert.Matches(@"COLLECT silver[\s\S]*GET CLOSE to the enemy", output);
	}

	[Fact]
	public void SupportOnTheErrorAlertOpensTheSupportAddressOfTheSettings()
	{
		string save = Path.Combine(Path.GetTempPath(), "game-support-" + Guid.NewGuid().ToString("N"));
		try
		{
			Start("--skip-tutorial --until HomeCastle --frames 1200 --save " + save, "");
			// A server that no longer knows the saved player.
			File.Delete(Path.Combine(save, "server-state.json"));
			string output = Start("--skip-tutorial --frames 600 --save " + save, "wait LoginScreen._loadingBar.statusLabel \"LOST CONNECTION\"\nalert Support\nframes 10\nscreen\n");
			Assert.Matches(@"alert: Invalid player[\s\S]*browser: http://127\.0\.0\.1:\d+/support", output);
		}
		finally { Directory.Delete(save, true); }
	}

	[Fact]
	public void QuestTappedOnTheWorldMapIsFoughtAndWonAndItsSilverReachesTheCastleBank()
	{
		// The starter chest's offer shows on some logins only (at random): fixed frames for it, not a path.
		string output = Start("--skip-tutorial --frames 2600", "wait HomeCastle\nframes 150\npress staterChestOfferPopupPrefab(Clone)/_closeButton\nframes 60\nscreen\n"
			+ "touch 100 300 60\nwait PlayerGroupHolder\ntouch MapController/Quadrant 6,6/Quest @ (103, 100)\nwait questMapPopup(Clone)/_enterQuestButton\npress questMapPopup(Clone)/_enterQuestButton\n"
			+ "wait Battle\nframes 300\ntouch 850 300 150\nwait xpBar(Clone)\nscreen\nwait resultScreen(Clone)/_scrollList/awardContent(Clone)[2]\n"
			+ "press resultScreen(Clone)/_scrollList/awardContent(Clone)/itemButton\nwait resultScreen(Clone)/_cardBoardAnchor/cardBoard(Clone)/_cardsAnchor/card(Clone)\n"
			+ "press resultScreen(Clone)/_cardBoardAnchor/cardBoard(Clone)/_cardsAnchor/card(Clone)\nframes 100\ntouch 480 320\nwait resultScreen(Clone)/_scrollList/awardContent(Clone)/silverContainer/Value\nscreen\n"
			+ "press resultScreen(Clone)/_castleButton\nwait HomeCastle\nwait HomeCastle(Clone)/Armory/Button\ntouch HomeCastle(Clone)/Armory/Button\n"
			+ "wait barracksPopup(Clone)/contentList/scrollList/armoryContent(Clone)[7]/_lifeBar/_timeLabel \"FULL\"\nscreen\nserver bankBalances\n");
		// The won quest's xp over the heroes, then its treasure drawn on the result screen.
		Assert.Matches(@"state WorldMap[\s\S]*quests/start[\s\S]*state Battle[\s\S]*quests/finish[\s\S]*xpAwardedLabel: text ""[1-9]\d* XP""[\s\S]*_scrollList/awardContent\(Clone\)/silverContainer/Value: text ""\+[1-9][\s\S]*state HomeCastle", output);
		Func<string, int[]> all = pattern => Regex.Matches(output, pattern).Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		int[] silver = all("SilverHUD/amountLabel: text \"(\\d+)\""), stone = all("StoneHUD/amountLabel: text \"(\\d+)\"");
		// The castle's bank gains what the result screen listed (the treasure, what the battle collected), as the server holds it.
		Assert.Equal(silver[0] + all("silverContainer/Value: text \"\\+(\\d+)\"").Sum(), silver.Last());
		Assert.Equal(stone[0] + all("stoneContainer/Value: text \"\\+(\\d+)\"").Sum(), stone.Last());
		Assert.Equal(silver.Last(), all("server bankBalances: .*\"silver\":(\\d+)")[0]);
		// The life the battle left a hero is kept: the barracks counts down his time to heal.
		Assert.Matches("_lifeBar/_timeLabel: text \"\\d", output);
	}

	[Fact]
	public void RenameRefusesAnEmptyName()
	{
		string output = Start("--skip-tutorial --frames 1100", string.Format(Rename, "") + "frames 10\nscreen\n");
		Assert.Contains("_invalidUsernameLabel: text \"The name is too short.", output);
		Assert.DoesNotContain("RenameUserRequest", output);
	}
}
