using System.Linq;
using Newtonsoft.Json.Linq;
using StubServer;
using UnityEngine;
using Xunit;

public class LoginTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from Harness.Reset's empty
	/// world, cleared cache and empty player id and token.
	/// </summary>
	public LoginTests() { Harness.Reset(); }

	[Fact]
	public void NewUserRegistersAndLoginLoadsThePlayerIntoTheCache()
	{
		Harness.Login();

		Player me = Harness.Me;
		Assert.NotNull(me);
		Assert.Equal(me.Token, PlayerId.Token);
		Assert.True(CentralCache.GameIsReady());
		Assert.Equal((string)me.Login["username"], CentralCache.info.username);
		Assert.Equal((int)me.Data["bankBalances"]["silver"], CentralCache.info.bankBalances[Currency.Silver]);
		Assert.Equal(me.Data["completeCharInfos"].Count(), CentralCache.info.completeCharInfos.Count);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void LoginOfAnUnknownPlayerIdEndsInTheInvalidPlayerIdDesync()
	{
		PlayerId.CoreUserId = "nobody";

		Assert.False(Harness.Run(new LoginRequest()));
		Assert.Equal(DesyncErrorType.InvalidPlayerId, CentralCache.GetDesyncErrorType());
		Assert.False(CentralCache.HasLoaded());
	}

	[Fact]
	public void RegistrationAnsweredWithAForeignSignatureIsRejected()
	{
		string secret = Harness.Server.Secret;
		// The server is started once for the whole run, so the real key goes back in finally,
		// whatever the asserts do.
		Harness.Server.Secret = "another key";
		try
		{
			RegisterRequest register = new RegisterRequest();
			Harness.Run(register);
			Assert.Null(register.Id);
			// Reset left the id empty, and it stays empty because the signed answer was refused.
			Assert.Equal(string.Empty, PlayerId.CoreUserId);
			Assert.Equal(DesyncErrorType.InvalidSignature, CentralCache.GetDesyncErrorType());
		}
		finally { Harness.Server.Secret = secret; }
	}

	[Fact]
	public void AnUndefinedTutorialVersionIsAskedOfTheServerKeptOnTheDeviceAndPlayedFromItsNextStep()
	{
		// The anon login asset is set once for every test, so the undefined version goes into a
		// parsed copy and the original is restored in finally.
		string anonLogin = Engine.TextAssets["anonLogin"];
		JObject undefined = JObject.Parse(anonLogin);
		undefined["player"]["tutorialVersion"] = (int)TutorialVersion.Undefined;
		Engine.TextAssets["anonLogin"] = undefined.ToString();
		try
		{
			// The server's answer is the version; version A's next step is the truce, B's its castle.
			ValteRixPlayerPrefs.Wipe();
			// The prefs were wiped just before, so the locally saved version read back below can
			// only come from this login.
			Harness.Login();
			TutorialVersion version = CacheTutorial.GetTutorialVersion();
			Assert.Contains(version, new[] { TutorialVersion.tutorialA, TutorialVersion.tutorialB });
			Assert.Equal(version, ABTestTutorial.GetLocallySavedTutorialVersion());
			Assert.Equal(version == TutorialVersion.tutorialA ? MainTutorialType.PeaceTreaty : MainTutorialType.Battle, CacheTutorial.GetMainTutorialStateEnum());
		}
		finally
		{
			Engine.TextAssets["anonLogin"] = anonLogin;
			ValteRixPlayerPrefs.Wipe();
		}
	}

	[Fact]
	public void TheDevicesSavedStringsReadBackWholeWithTheirColons()
	{
		// The save file as the game writes it: the saved player id, and the analytics' level range ("0 : 5").
		ValterixPlayerPrefsFormatParser saved = new ValterixPlayerPrefsFormatParser();
		Assert.True(saved.Parse("<int>FirstPlay:0</int><float></float><string>UserId:qYDx3AyZ/Gw8au1aZs=#PlayerLevelRange:0 : 5</string>"));
		// The key ends at the first colon and the rest stays the value, colons and spaces
		// included, as "0 : 5" shows.
		Assert.Equal("qYDx3AyZ/Gw8au1aZs=", saved.strings["UserId"]);
		Assert.Equal("0 : 5", saved.strings["PlayerLevelRange"]);
	}
}
