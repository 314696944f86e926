// Stand-in for the AdColony and AppLovin video ad plug-ins. Ads are not rebuilt: a video is always available,
// shows nothing, and reports its view as finished, so the game's own reward code runs; AppLovin's server reports a
// rewarded view of the user the game named (AdColony is given none).
using System;
using UnityEngine;

public static class AdColony
{
	public static Action OnVideoStarted;

	public static Action<bool> OnVideoFinished;

	public static void Configure(string version, string appId, params string[] zoneIds) { }

	public static bool IsVideoAvailable(string zoneId)
	{
		return true;
	}

	public static void ShowVideoAd(string zoneId)
	{
		PluginEvents.Later(() =>
		{
			if (OnVideoStarted != null) OnVideoStarted();
			if (OnVideoFinished != null) OnVideoFinished(true);
		});
	}
}

public static class AppLovin
{
	// The plug-in answers by a message to this object's onAppLovinEventReceived.
	private static string _listener;
	private static string _user;

	public static void SetUnityAdListener(string gameObjectName)
	{
		_listener = gameObjectName;
	}

	public static void InitializeSdk() { }

	public static void SetRewardedVideoUsername(string username) { _user = username; }

	public static bool IsIncentInterstitialReady()
	{
		return true;
	}

	public static void LoadRewardedInterstitial() { }

	public static void ShowRewardedInterstitial()
	{
		PluginEvents.Later(() =>
		{
			GameObject listener = GameObject.Find(_listener);
			if (listener != null)
			{
				listener.SendMessage("onAppLovinEventReceived", "DISPLAYEDREWARDED");
				PluginEvents.RewardedView(_user);
				listener.SendMessage("onAppLovinEventReceived", "HIDDENREWARDED");
			}
		});
	}
}
