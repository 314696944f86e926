using UnityEngine;

/// <summary>
/// Bridge to the AppLovin plug-in's rewarded videos. The plug-in reports by message to the GameManager
/// object, which hands each event to HandleEvent.
/// </summary>
public class AppLovinManager : MonoBehaviour
{
	private static AppLovinManager _instance = null;

	private VideoRewardsPlayer _playerDelegate;

	public static AppLovinManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(AppLovinManager)) as AppLovinManager;
			}
			return _instance;
		}
	}

	private void Awake()
	{
		gameObject.name = "AppLovinManager";
		_instance = this;
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	public void Init()
	{
		AppLovin.SetUnityAdListener(GameManager.Instance.gameObject.name);
		AppLovin.InitializeSdk();
	}

	public void SetDelegate(VideoRewardsPlayer player)
	{
		_playerDelegate = player;
	}

	/// <summary>
	/// Rewards are credited by the server to "id:token".
	/// </summary>
	public void SetPlayerId(string playerId, string token)
	{
		AppLovin.SetRewardedVideoUsername(playerId + ":" + token);
	}

	public bool IsVideoAvailable()
	{
		return AppLovin.IsIncentInterstitialReady();
	}

	public void CacheVideo()
	{
		if (!IsVideoAvailable())
		{
			AppLovin.LoadRewardedInterstitial();
		}
	}

	public void PlayVideo()
	{
		if (IsVideoAvailable())
		{
			AppLovin.ShowRewardedInterstitial();
		}
	}

	public void HandleEvent(string evt)
	{
		if (_playerDelegate == null)
		{
			return;
		}
		switch (evt)
		{
		case "DISPLAYEDREWARDED":
			_playerDelegate.OnVideoBegan();
			break;
		case "HIDDENREWARDED":
			_playerDelegate.OnVideoDismissed();
			break;
		case "LOADREWARDEDFAILED":
			_playerDelegate.OnPluginFallback();
			break;
		}
	}
}
