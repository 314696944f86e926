// Stand-in for the Facebook and Game Center plug-ins (FacebookAndroid, FacebookManager, Facebook,
// GameCenterBinding, GameCenterManager). Sign-in is not rebuilt: one local player signs in, with the id and name
// of the settings GAME_SIGNIN_PLAYER_ID and GAME_SIGNIN_PLAYER_NAME (environment), and the Facebook friends of
// GAME_SIGNIN_PLAYER_FRIENDS ("id:name,id:name"); a request dialog to friends of the player goes through.
// With no id set, sign-in is not available.
using System;
using System.Collections.Generic;

internal static class LocalPlayerSetting
{
	public static string Id { get { return Environment.GetEnvironmentVariable("GAME_SIGNIN_PLAYER_ID") ?? string.Empty; } }

	public static string Name { get { return Environment.GetEnvironmentVariable("GAME_SIGNIN_PLAYER_NAME") ?? string.Empty; } }

	/// <summary>The friends' ids and names, as the Graph answers them.</summary>
	public static List<object> Friends
	{
		get
		{
			List<object> friends = new List<object>();
			foreach (string friend in (Environment.GetEnvironmentVariable("GAME_SIGNIN_PLAYER_FRIENDS") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] idName = friend.Split(new[] { ':' }, 2);
				// No pictures here: an empty address.
				Dictionary<string, object> picture = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", string.Empty } } } };
				friends.Add(new Dictionary<string, object> { { "id", idName[0].Trim() }, { "name", idName.Length > 1 ? idName[1].Trim() : idName[0].Trim() }, { "picture", picture } });
			}
			return friends;
		}
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<string> dialogFailedEvent;

	internal static void DialogCompleted(string url) { PluginEvents.Later(() => { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); }); }

	internal static void SessionOpened() { PluginEvents.Later(() => { if (sessionOpenedEvent != null) sessionOpenedEvent(); }); }
	internal static void LoginFailed(string error) { PluginEvents.Later(() => { if (loginFailedEvent != null) loginFailedEvent(error); }); }
	internal static void DialogFailed(string error) { PluginEvents.Later(() => { if (dialogFailedEvent != null) dialogFailedEvent(error); }); }
}

public static class FacebookAndroid
{
	private static bool _session;

	public static void init() { }

	public static bool isSessionValid()
	{
		return _session;
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		if (LocalPlayerSetting.Id.Length == 0)
		{
			FacebookManager.LoginFailed("no local player");
			return;
		}
		_session = true;
		FacebookManager.SessionOpened();
	}

	public static void logout()
	{
		_session = false;
	}

	// A request goes to friends of the player only; the dialog answers its URL with the recipients.
	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		string to;
		parameters.TryGetValue("to", out to);
		string[] ids = (to ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		List<string> friends = LocalPlayerSetting.Friends.ConvertAll(f => (string)((Dictionary<string, object>)f)["id"]);
		if (!_session || dialogType != "apprequests" || ids.Length == 0 || !Array.TrueForAll(ids, friends.Contains))
		{
			FacebookManager.DialogFailed(_session ? "no such friends" : "no session");
			return;
		}
		// The dialog succeeds at once with no screen shown, whereas Facebook's request dialog
		// waits for the player to send or cancel it.
		string url = "fbconnect://success?request=" + DateTime.UtcNow.Ticks;
		for (int i = 0; i < ids.Length; i++)
		{
			url += "&to%5B" + i + "%5D=" + Uri.EscapeDataString(ids[i]);
		}
		FacebookManager.DialogCompleted(url);
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		// Any path other than "me" gets the friend list here, whereas the Graph API answers each
		// path with its own data.
		if (path == "me")
		{
			result["id"] = LocalPlayerSetting.Id;
			result["name"] = LocalPlayerSetting.Name;
		}
		else
		{
			// me/friends and me/invitable_friends: every friend (the server tells which of them play).
			result["data"] = LocalPlayerSetting.Friends;
		}
		string error = FacebookAndroid.isSessionValid() ? null : "no session";
		PluginEvents.Later(() => completionHandler(error, result));
	}
}

public static class GameCenterManager
{
	public static event Action playerAuthenticatedEvent;
	public static event Action<string> playerFailedToAuthenticateEvent;
	public static event Action<List<GameCenterPlayer>> playerDataLoadedEvent;

	internal static void Authenticated() { PluginEvents.Later(() => { if (playerAuthenticatedEvent != null) playerAuthenticatedEvent(); }); }
	internal static void FailedToAuthenticate(string error) { PluginEvents.Later(() => { if (playerFailedToAuthenticateEvent != null) playerFailedToAuthenticateEvent(error); }); }
	internal static void FriendsLoaded() { PluginEvents.Later(() => { if (playerDataLoadedEvent != null) playerDataLoadedEvent(new List<GameCenterPlayer>()); }); }
}

public static class GameCenterBinding
{
	private static bool _authenticated;

	public static bool isGameCenterAvailable()
	{
		return LocalPlayerSetting.Id.Length > 0;
	}

	public static bool isPlayerAuthenticated()
	{
		return _authenticated;
	}

	public static void authenticateLocalPlayer()
	{
		if (!isGameCenterAvailable())
		{
			GameCenterManager.FailedToAuthenticate("no local player");
			return;
		}
		_authenticated = true;
		GameCenterManager.Authenticated();
	}

	public static string playerIdentifier()
	{
		return LocalPlayerSetting.Id;
	}

	public static string playerAlias()
	{
		return LocalPlayerSetting.Name;
	}

	public static void retrieveFriends(bool loadProfileImages)
	{
		// The loaded list is always empty here, unlike Game Center, which gives the authenticated
		// player's friends.
		GameCenterManager.FriendsLoaded();
	}
}
