/*
 * A video rewards player that passes its calls to AppLovinManager, registers itself as the
 * delegate, and caches the next video after each dismissal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppLovinPlayer : VideoRewardsPlayer {

	private AppLovinManager _appLovinManager;
	
	public override IEnumerator Init(){
		// Yielding the assigned manager resumes the coroutine on the next frame. CacheVideo,
		// PlayVideo and OnVideoDismissed check this field for null.
		yield return _appLovinManager = AppLovinManager.Instance;

		if(_appLovinManager != null){
			
			_appLovinManager.Init();
			_appLovinManager.SetDelegate(this);
			_appLovinManager.SetPlayerId(PlayerId.CoreUserId, 
			                             PlayerId.Token);
			CacheVideo();
		}
	}
	
	public override bool IsVideoAvailable(){
		return AppLovinManager.Instance.IsVideoAvailable();
	}
	
	public override void CacheVideo(){
		if(_appLovinManager != null){
			_appLovinManager.CacheVideo();
		}
	}
	
	public override void PlayVideo(){
		if(_appLovinManager != null){
			_appLovinManager.PlayVideo();
		}
	}
	
	/// <summary>
	/// The base handling runs first, then another video is cached so one is ready for the next
	/// play.
	/// </summary>
	public override void OnVideoDismissed(){
		base.OnVideoDismissed();

		if(_appLovinManager != null){
			_appLovinManager.CacheVideo();
		}
	}
}
