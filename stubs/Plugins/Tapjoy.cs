// Stand-in for the Tapjoy plug-in (TapjoyPlugin, TapjoyEvent, TapjoyEventRequest): connects at once, holds
// a balance of tap points that is never earned here, and shows no offer wall or ad (a view opens and closes).
using System;

public class TapjoyEvent
{
}

public class TapjoyEventRequest
{
}

public static class TapjoyPlugin
{
	private static int _tapPoints;

	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action awardTapPointsSucceeded;
	public static event Action awardTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action getFullScreenAdSucceeded;
	public static event Action getFullScreenAdFailed;
	public static event Action getDisplayAdSucceeded;
	public static event Action getDisplayAdFailed;
	public static event Action videoAdStarted;
	public static event Action videoAdFailed;
	public static event Action videoAdCompleted;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;
	public static event Action showOffersFailed;
	public static event Action offerWallClosed;

	public static void EnableLogging(bool enable) { }

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		PluginEvents.Later(() => { if (connectCallSucceeded != null) connectCallSucceeded(); });
	}

	public static void SetUserID(string userId) { }

	public static void ShowOffers()
	{
		PluginEvents.Later(() =>
		{
			if (viewOpened != null) viewOpened(TapjoyViewType.OFFERWALL);
			if (viewClosed != null) viewClosed(TapjoyViewType.OFFERWALL);
			if (offerWallClosed != null) offerWallClosed();
		});
	}

	public static void GetDisplayAd()
	{
		PluginEvents.Later(() => { if (getDisplayAdSucceeded != null) getDisplayAdSucceeded(); });
	}

	public static void ShowDisplayAd() { }

	public static void HideDisplayAd() { }

	public static void SetDisplayAdSize(TapjoyDisplayAdSize size) { }

	public static void MoveDisplayAd(int x, int y) { }

	public static void GetTapPoints()
	{
		PluginEvents.Later(() => { if (getTapPointsSucceeded != null) getTapPointsSucceeded(_tapPoints); });
	}

	public static int QueryTapPoints()
	{
		return _tapPoints;
	}

	/// <summary>
	/// The balance starts at 0 and nothing in this stub raises it, so any spend above 0 fails,
	/// where Tapjoy checks the user's balance on its server.
	/// </summary>
	public static void SpendTapPoints(int points)
	{
		if (points > _tapPoints)
		{
			PluginEvents.Later(() => { if (spendTapPointsFailed != null) spendTapPointsFailed(); });
			return;
		}
		_tapPoints -= points;
		PluginEvents.Later(() => { if (spendTapPointsSucceeded != null) spendTapPointsSucceeded(_tapPoints); });
	}
}
