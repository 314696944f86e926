/*
 * A popup for watching rewarded videos and collecting the gold they earn. Awake wires the buttons
 * to handlers by name and disables collect and watch until the first poll. Every POLLING_TIME
 * seconds, Update starts UpdateInfo, which checks the current provider, requests status, and
 * refreshes buttons, label and progress bar from CacheVideoRewards. Collect sends
 * VideoAdsCollectPrizeRequest; closing plays the out animation and destroys the popup when it
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class WatchVideoPopupController : MonoBehaviour 
{
	private const float POLLING_TIME = 5f;

	public	UIButton			_closeButton;
	public  UIButton			_collectButton;
	public	UIButton			_watchVideoButton;
	public  SpriteText			_rewardLabel;
	public  SpriteText			_rewardDescriptionLabel;
	public	ParticleSystem[]	_collectEffects;
	public	InOutAnimation		_inOutAnimation;

	private float _timeSinceLastPoll;
	private WatchVideoProgressBarController _progressBar;

	private void Awake()
	{
		_progressBar = GetComponent<WatchVideoProgressBarController>();

		// Starts at the full interval so the first Update polls at once.
		_timeSinceLastPoll = POLLING_TIME;

		if (_closeButton != null)
		{
			// Buttons call these handlers by method name, so renaming a handler breaks its button.
			_closeButton.scriptWithMethodToInvoke = this;
			_closeButton.methodToInvoke = "OnCloseButton";
		}

		if (_collectButton != null)
		{
			_collectButton.scriptWithMethodToInvoke = this;
			_collectButton.methodToInvoke = "OnCollectButton";
			_collectButton.controlIsEnabled = false;
		}

		if (_watchVideoButton != null)
		{
			_watchVideoButton.scriptWithMethodToInvoke = this;
			_watchVideoButton.methodToInvoke = "OnWatchVideoButton";
			_watchVideoButton.controlIsEnabled = false;
		}
	}

	private void Start()
	{
		PopupManager.Instance.RegisterPopup(this, false, false);
	}

	private void Update()
	{
		_timeSinceLastPoll += Time.deltaTime;

		if (_timeSinceLastPoll >= POLLING_TIME)
		{
			// A new UpdateInfo starts each interval even if an earlier one is still waiting on the
			// server.
			StartCoroutine(UpdateInfo());

			_timeSinceLastPoll = 0f;
		}
	}

	public void Init()
	{
		if (TBTable.Info != null && TBTable.Info.RewardedActions != null)
		{
			// The number of videos per reward is fixed here, not read from the table.
			const int watchVideosPerReward = 5;
			int reward = TBTable.Info.RewardedActions.watchVideos.reward;

			_rewardDescriptionLabel.Text = string.Format("Earn {0} gold for every {1} videos watched.",
			                                             reward, watchVideosPerReward);
		}
		else
		{
			// Fallback text used when the table has no rewarded-action data.
			_rewardDescriptionLabel.Text = "Earn 2 gold for every 5 videos watched.";
			Debug.LogError("TBTable failed to deserialize RewardedActions.");
		}

		_inOutAnimation.PlayInAnimation(0);
	}

	private IEnumerator UpdateInfo()
	{
        VideoRewardsPlayer player = VideoAdsPluginManager.Instance.Player;
        // Skipped while a video plays; otherwise the watch button follows availability, and an
        // unavailable provider makes the manager switch to the next one.
        if (player != null && !player.IsVideoPlaying)
        {
            bool videoAvailable = player.IsVideoAvailable();
            _watchVideoButton.controlIsEnabled = videoAvailable;

            if (!videoAvailable)
            {
                player.OnPluginFallback();
            }
        }

		VideoRewardsRequest request = new VideoRewardsRequest();
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());

		if (request.WasSuccessful())
		{
			float goldToCollect = (float)CacheVideoRewards.GoldToCollect;

			// Collect is enabled only when there is gold waiting.
			_collectButton.controlIsEnabled = goldToCollect > 0;
			_rewardLabel.Text = goldToCollect.ToString();

			if (_progressBar != null)
			{
				StartCoroutine(_progressBar.UpdateBarGFX(CacheVideoRewards.VideosWatchedMilestone));
			}
		}
	}

	private IEnumerator Collect()
	{
		VideoAdsCollectPrizeRequest request = new VideoAdsCollectPrizeRequest();
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());

		if (request.WasSuccessful())
		{
			PlayCollectEffects();
			_collectButton.controlIsEnabled = false;
			_rewardLabel.Text = "0";
		}
	}

	private void OnCollectButton()
	{
		StartCoroutine(Collect());
	}

	private void OnWatchVideoButton()
	{
        VideoRewardsPlayer player = VideoAdsPluginManager.Instance.Player;
        if (player != null)
        {
            player.PlayVideo();
        }
 	}

	private void OnCloseButton()
	{
		_inOutAnimation.PlayInOutAnimation();
		// Destroy runs after the out animation ends and removes its own subscription.
		_inOutAnimation.EventOutAnimationFinished += Destroy;
	}

	private void PlayCollectEffects()
	{
		if (_collectEffects != null)
		{
			foreach (ParticleSystem effect in _collectEffects)
			{
				effect.Play();
			}
		}
	}

    /// <summary>
    /// Shares its name with UnityEngine's Destroy, which is why the call below spells out
    /// Object.Destroy.
    /// </summary>
    private void Destroy()
    {
        _inOutAnimation.EventOutAnimationFinished -= Destroy;
		PopupManager.UnregisterPopup(this);
        Object.Destroy(gameObject);
    }
}
