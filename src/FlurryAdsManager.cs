/*
 * Wraps Flurry full-screen ads on Android. Awake subscribes handlers to the plugin's events, and
 * Init asks whether an ad is available. The availability events set _isTheAdAvailable. Display,
 * completion, close and failure are passed on to the registered VideoRewardsPlayer delegate, and
 * failures send it to its fallback.
 */
using UnityEngine;

public class FlurryAdsManager : MonoBehaviour {
	
	private static FlurryAdsManager _instance;

	/// <summary>
	/// Each access finds the GameObject named "AnalyticsManager" and takes its FlurryAdsManager
	/// component. If that object is missing, it logs a warning and returns the last cached value.
	/// </summary>
	public static FlurryAdsManager Instance {
		get {
			var analyticsGO = GameObject.Find("AnalyticsManager");

			if (analyticsGO) {
				_instance = analyticsGO.GetComponent<FlurryAdsManager>();
			} else {
				Debug.LogWarning("I couldnt find FlurryAdsManager");
			}
			return _instance;
		}
	}
	
	private VideoRewardsPlayer _playerDelegate;
	private bool _isTheAdAvailable;

	
	void Awake()
	{		
		// Listens to any ad that receives an ad event
		FlurryAndroidManager.spaceDidReceiveAdEvent += HandleDidReceiveAdEvent;
		
		// Listens to any video ad that completes
		FlurryAndroidManager.onVideoCompletedEvent += HandleVideoDidFinishEvent;
		
		// Listens to any ad that is closed
		FlurryAndroidManager.onAdClosedEvent += HandleSpaceDidDismissEvent;
		
		// Listens to any ad that fails to receive an ad
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += HandleSpaceDidFailToReceiveAdEvent;
		
		// Listens to any ad used to determine availability
		FlurryAndroidManager.adAvailableForSpaceEvent += HandleAdAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent  += HandleAdNotAvailableForSpaceEvent;
	}
	
	public void Init(){
		FlurryAndroid.checkIfAdIsAvailable(GameInfo.flurrySpaceAd, FlurryAdPlacement.FullScreen, 10);	
	}
	
	/// <summary>
	/// Cookies are cleared first, so only user_info and currency remain. user_info is the core user
	/// id and the token joined by a colon.
	/// </summary>
	public void SetPlayerId(){
		// Clears existing cookies
		FlurryAndroid.clearUserCookies();

		FlurryAndroid.addUserCookie("user_info", 
		                                            PlayerId.CoreUserId + ":" +
		                                            PlayerId.Token);
		// Adds a new Cookie
		FlurryAndroid.addUserCookie("currency", "silver");

	}
	
	public bool IsAdAvailable(){
		return _isTheAdAvailable;
	}
	
	/// <summary>
	/// Fetches only while no ad is marked available.
	/// </summary>
	public void FetchAd(){
		if (!IsAdAvailable()) {
			FlurryAndroid.fetchAdsForSpace(GameInfo.flurrySpaceAd, FlurryAdPlacement.FullScreen);
		}
	}
	
	/// <summary>
	/// Does nothing when no ad is available. The delegate is told the video began right after
	/// displayAd is called.
	/// </summary>
	public void ShowAd() {
		if (IsAdAvailable()) {
			FlurryAndroid.displayAd(GameInfo.flurrySpaceAd, FlurryAdPlacement.FullScreen, 10);

			if(_playerDelegate != null){
				_playerDelegate.OnVideoBegan();
			}
		}
	}
	
	public void SetDelegate(VideoRewardsPlayer player){
		_playerDelegate = player;
	}
	
	/// <summary>
	/// After a video completes, availability is checked again so the next ad can be prepared.
	/// </summary>
	private void HandleVideoDidFinishEvent (string obj)	{
		FlurryAndroid.checkIfAdIsAvailable(GameInfo.flurrySpaceAd, FlurryAdPlacement.FullScreen, 10);

		if(_playerDelegate != null){
			_playerDelegate.OnVideoDismissed();
		}
	}
	
	private void HandleDidReceiveAdEvent (string obj) {
		
	}
	
	private void HandleSpaceDidDismissEvent (string obj)
	{
		if(_playerDelegate != null){
			_playerDelegate.OnVideoDismissed();
		}
	}
	
	private void HandleSpaceDidFailToReceiveAdEvent (string obj){
		if(_playerDelegate != null){
			_playerDelegate.OnPluginFallback();
		}
	}
	
	private void HandleAdNotAvailableForSpaceEvent(string obj){
		_isTheAdAvailable = false;

		if(_playerDelegate != null){
			_playerDelegate.OnPluginFallback();
		}
	}
	
	/// <summary>
	/// IsAdAvailable reports this flag; only the not-available event clears it.
	/// </summary>
	private void HandleAdAvailableForSpaceEvent(string obj){
		_isTheAdAvailable = true;
		FetchAd();
	}
}
