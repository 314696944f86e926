/*
 * Shows the rewards of the top three guild ranks and animates in and out. Awake wires the close
 * button and the animation callback, fills the three rows and registers the popup with
 * PopupManager. Closing plays the out animation, whose finish destroys the object, and OnDestroy
 * then unregisters it.
 */
using UnityEngine;

public class GuildWarWinnersPopup : MonoBehaviour
{
	public GuildWinnerInfo[]	_guildWinnerInfo;
	public InOutAnimation		_inOutAnimation;
	public UIButton 			_closeButton;

	void	Awake ()
	{
		_closeButton.scriptWithMethodToInvoke = this;
		_closeButton.methodToInvoke = "OnCloseButton";

		_guildWinnerInfo[0].Init(TBTable.Info.Guild.Season.GuildRank1);
		_guildWinnerInfo[1].Init(TBTable.Info.Guild.Season.GuildRank2);
		_guildWinnerInfo[2].Init(TBTable.Info.Guild.Season.GuildRank3);

		_inOutAnimation.EventOutAnimationFinished = OutAnimationFinished;
		_inOutAnimation.SampleInAnimationStart();

		PopupManager.Instance.RegisterPopup(this, false, true);
	}

	void	Start ()
	{
		_inOutAnimation.PlayInAnimation();
	}

	void	OnDestroy ()
	{
		PopupManager.UnregisterPopup(this);
	}

	private void	OnCloseButton()
	{
		// Taps made while any animation is playing are ignored, so the out animation is never
		// restarted midway.
		if (_inOutAnimation.IsPlayingAnimation ())
		{
			return;
		}

		_inOutAnimation.PlayOutAnimation ();
	}

	private void	OutAnimationFinished()
	{
		Destroy(this.gameObject);
	}
}
