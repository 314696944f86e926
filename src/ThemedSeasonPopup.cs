/*
 * A modal popup that shows the time left in the current season and a banner for the current
 * weather. Awake registers the popup, wires the close button, plays the in animation, fills the
 * label and parents the banner under the anchor. Closing disables the button and destroys the
 * object once the out animation ends, and OnDestroy unregisters it.
 */
using System;
using UnityEngine;

public class ThemedSeasonPopup : MonoBehaviour
{
	public SpriteText _timeLabel;

	public Transform _bannerAnchor;

	public UIButton _closeButton;

	public InOutAnimation _inOutAnimation;

	public Vector2 _bannerSize;

	public bool _isThemedSetItemPopup;

	private void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, modal: true, playSound: true);
		_closeButton.scriptWithMethodToInvoke = this;
		_closeButton.methodToInvoke = "OnClose";
		_inOutAnimation.PlayInAnimation();
		int seasonRemainingTime = CacheGuildInternal.GetSeasonRemainingTime();
		// A remaining time of zero or less shows the ended text instead of a countdown.
		if (seasonRemainingTime > 0)
		{
			_timeLabel.Text = "Ends in: " + TimeUtil.SecondsToString(seasonRemainingTime);
		}
		else
		{
			_timeLabel.Text = "Season Ended";
		}
		GameObject themedSeasonSetBanner;
		// The flag chooses between the set-item banner and the plain season banner for the same
		// weather.
		if (_isThemedSetItemPopup)
		{
			themedSeasonSetBanner = BannerBankManager.Instance.GetThemedSeasonSetBanner(CacheThemedSeason.GetCurrentWeather());
		}
		else
		{
			themedSeasonSetBanner = BannerBankManager.Instance.GetThemedSeasonBanner(CacheThemedSeason.GetCurrentWeather());
		}
		// The banner takes the anchor's layer and is then resized to the configured banner size.
		Hierarchy.ParentToAndResetLocals(themedSeasonSetBanner.transform, _bannerAnchor);
		themedSeasonSetBanner.layer = _bannerAnchor.gameObject.layer;
		SimpleSprite component = themedSeasonSetBanner.GetComponent<SimpleSprite>();
		component.SetSize(_bannerSize.x, _bannerSize.y);
	}

	private void OnClose()
	{
		// Disabling the button first keeps a second press from restarting the out animation.
		_closeButton.controlIsEnabled = false;
		_inOutAnimation.EventOutAnimationFinished = OutAnimationFinished;
		_inOutAnimation.PlayOutAnimation();
		// Only the set-item variant marks the latest season results as seen.
		if (_isThemedSetItemPopup)
		{
			CacheGuildInternal.UpdateLastSeasonResultsSeen();
		}
	}

	private void OutAnimationFinished()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}
}
