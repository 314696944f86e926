/*
 * A video rewards player backed by FlurryAdsManager. Init sets up the manager and registers this
 * player as its delegate, and each dismissal starts another fetch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlurryAdsPlayer : VideoRewardsPlayer {

	private FlurryAdsManager _flurryAdsManager;
	
	public override IEnumerator Init(){
		// Yields for one frame with the found manager. Setup is skipped when no AnalyticsManager
		// object exists.
		yield return _flurryAdsManager = FlurryAdsManager.Instance;
		
		if(_flurryAdsManager != null){			
			_flurryAdsManager.Init();	
			_flurryAdsManager.SetDelegate(this);
			_flurryAdsManager.SetPlayerId();
			
			CacheVideo();
		}
	}
	
	public override bool IsVideoAvailable(){
		return FlurryAdsManager.Instance.IsAdAvailable();
	}
	
	public override void CacheVideo(){
		_flurryAdsManager.FetchAd();
	}
	
	public override void PlayVideo(){
		_flurryAdsManager.ShowAd();
	}
	
	public override void OnVideoDismissed(){
		base.OnVideoDismissed();
		
		CacheVideo();
	}
}
