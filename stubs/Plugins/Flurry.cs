// Stand-in for the Flurry analytics and ads plug-in (FlurryAndroid, FlurryAndroidManager, FlurryAdPlacement).
// The analytics events are kept as Flurry's server would receive them; an ad space always has an ad, which shows
// nothing and reports the view as finished, so the game's own reward code runs; Flurry's server reports the rewarded
// view of the user its "user_info" cookie names.
using System;
using System.Collections.Generic;
using System.Linq;

public enum FlurryAdPlacement
{
	BannerBottom = 0,
	BannerTop = 1,
	FullScreen = 2
}

public static class FlurryAndroidManager
{
	public static event Action<string> spaceDidReceiveAdEvent;
	public static event Action<string> spaceDidFailToReceiveAdEvent;
	public static event Action<string> onVideoCompletedEvent;
	public static event Action<string> onAdClosedEvent;
	public static event Action<string> adAvailableForSpaceEvent;
	public static event Action<string> adNotAvailableForSpaceEvent;

	internal static void Raise(Func<Action<string>> handler, string space)
	{
		PluginEvents.Later(() => { Action<string> h = handler(); if (h != null) h(space); });
	}

	internal static void AdAvailable(string space) { Raise(() => adAvailableForSpaceEvent, space); }
	internal static void AdReceived(string space) { Raise(() => spaceDidReceiveAdEvent, space); }
	internal static void VideoCompleted(string space) { Raise(() => onVideoCompletedEvent, space); }
}

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds) { }

	public static void setUserID(string userId) { }

	/// <summary>The events logged, in order: "name {key=value, ...}".</summary>
	public static readonly List<string> Logged = new List<string>();

	public static void logEvent(string eventName, bool isTimed) { Logged.Add(eventName); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Logged.Add(eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}

	private static readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();

	public static void clearUserCookies() { _cookies.Clear(); }

	public static void addUserCookie(string key, string value) { _cookies[key] = value; }

	public static void checkIfAdIsAvailable(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		FlurryAndroidManager.AdAvailable(adSpace);
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
	{
		FlurryAndroidManager.AdReceived(adSpace);
	}

	public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		string user;
		if (_cookies.TryGetValue("user_info", out user)) PluginEvents.RewardedView(user);
		FlurryAndroidManager.VideoCompleted(adSpace);
	}
}
