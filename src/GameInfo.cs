using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's settings. Addresses and secrets come from environment variables or, failing that, from
/// "game.settings" (KEY=VALUE lines) in the working folder; unset addresses are empty. The server
/// picker can replace the addresses at run time through the SetNew...Url calls.
/// </summary>
public static class GameInfo
{
	private const string SETTINGS_FILE = "game.settings";

	private static Dictionary<string, string> _fileSettings;

	public static string ServerUrl = Setting("GAME_SERVER_URL");
	public static string ChatServerUrl = Setting("GAME_CHAT_SERVER_URL");
	public static string PushServerUrl = Setting("GAME_PUSH_SERVER_URL");
	public static string CDNUrl = Setting("GAME_CDN_URL");
	public static string serverPickerCDNUrl = Setting("GAME_SERVER_PICKER_CDN_URL");
	public static string S3Bucket = Setting("GAME_S3_BUCKET_URL");
	public static string SupportUrl = Setting("GAME_SUPPORT_URL");

	public static string Secret = Setting("GAME_SECRET", "YOUR_SIGNATURE_SECRET");
	public static string ChatSecret = Setting("GAME_CHAT_SECRET", "YOUR_CHAT_SIGNATURE_SECRET");
	public static string SecretTerrain = Setting("GAME_TERRAIN_SECRET", "YOUR_TERRAIN_SECRET");

	public static string flurryApiKey = "YOUR_FLURRY_API_KEY";
	public static string flurrySpaceAd = "YOUR_FLURRY_AD_SPACE";
	public static string apsalarKey = "YOUR_APSALAR_KEY";
	public static string apsalarSecret = "YOUR_APSALAR_SECRET";

	public static bool debugModeFlurry = false;
	public static bool debugModeTapjoy = false;
	public static bool growMobileEnabled = false;

	public static bool optionAsyncDeserialization = true;
	public static bool encryptTable = true;
	public static bool aiCanUseSkills = true;
	public static LogLevel debugMinLogLevel = LogLevel.Important;

	/// <summary>
	/// The debug menu's "SkipTutorial": the login then reports both tutorials as finished.
	/// </summary>
	public static bool forceTutorialState = false;
	public static TutorialVersion forcedTutorialVersion = TutorialVersion.tutorialA;
	public static int[] forcedTutorialState = new int[] { (int)MainTutorialType.End, (int)TavernTutorialType.End };

	public static void SetNewServerUrl(string url)
	{
		ServerUrl = url;
	}

	public static void SetNewChatUrl(string url)
	{
		ChatServerUrl = url;
	}

	public static void SetNewPushUrl(string url)
	{
		PushServerUrl = url;
	}

	public static void SetNewS3BucketUrl(string url)
	{
		S3Bucket = url;
	}

	public static void SetNewCDNUrl(string url)
	{
		CDNUrl = url;
	}

	/// <summary>
	/// Plug-ins report in debug mode, and Grow Mobile stays off, unless the picked game server is
	/// reached over https.
	/// </summary>
	public static void SetPlugins(string serverUrl)
	{
		bool secure = serverUrl != null && serverUrl.StartsWith("https://");
		debugModeFlurry = !secure;
		debugModeTapjoy = !secure;
		growMobileEnabled = secure;
	}

	private static string Setting(string name, string fallback = "")
	{
		string value = Environment.GetEnvironmentVariable(name);
		if (!string.IsNullOrEmpty(value))
		{
			return value;
		}
		if (_fileSettings == null)
		{
			_fileSettings = new Dictionary<string, string>();
			if (File.Exists(SETTINGS_FILE))
			{
				foreach (string line in File.ReadAllLines(SETTINGS_FILE))
				{
					int equals = line.IndexOf('=');
					if (equals > 0)
					{
						_fileSettings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
					}
				}
			}
		}
		return _fileSettings.TryGetValue(name, out value) ? value : fallback;
	}
}
