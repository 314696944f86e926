using System.Collections;
using UnityEngine;

/// <summary>
/// AdColony version of the video rewards player, talking to the plug-in directly.
/// </summary>
public class AdColonyPlayer : VideoRewardsPlayer
{
	private const string APP_ID = "YOUR_ADCOLONY_APP_ID";
	private const string ZONE_ID = "YOUR_ADCOLONY_ZONE_ID";

	public override IEnumerator Init()
	{
		AdColony.OnVideoStarted = OnVideoBegan;
		AdColony.OnVideoFinished = OnVideoFinished;
		AdColony.Configure("version:1.1.3,store:google", APP_ID, ZONE_ID);
		// The plug-in answers on a later frame.
		yield return null;
	}

	/// <summary>
	/// AdColony caches videos by itself once configured.
	/// </summary>
	public override void CacheVideo()
	{
	}

	public override void PlayVideo()
	{
		if (IsVideoAvailable())
		{
			GameManager.Instance.SetPauseReason = GameManager.PauseReason.AdColony;
			AdColony.ShowVideoAd(ZONE_ID);
		}
		else
		{
			OnPluginFallback();
		}
	}

	public override bool IsVideoAvailable()
	{
		return AdColony.IsVideoAvailable(ZONE_ID);
	}

	private void OnVideoFinished(bool adShown)
	{
		OnVideoDismissed();
	}
}
