/*
 * Shows the guilds that won last season in a popup. On Awake the popup registers with
 * PopupManager, hides the winners label and samples the first frame of its in-animation. Init then
 * starts a coroutine that queues a TopSeasonWinnersRequest and waits for it. A successful,
 * non-empty result fills one EndSeasonContent slot per winner and plays the in-animation; any
 * other result ends the popup at once. The OK button plays the out-animation, and
 * FinishedAnimation then marks the results as seen and destroys the popup.
 */
using System.Collections;
using UnityEngine;

public class EndSeasonContent : MonoBehaviour
{
	public SpriteText _guildName;
	public GuildCrest _guildCrest;
	public SpriteText _honorValue;
	public SpriteText _positionValue;
	public SpriteText _leaderName;
	public SpriteText _topPlayerName;
	public SpriteText _goldEarnedValue;
	
	public void Init(SeasonWinnerInfo info, int position)
	{
		_guildName.Text = info.guildName;
		_guildCrest.Setup(info.crest);
		_honorValue.Text = info.honorPoints.ToString();
		_positionValue.Text = position.ToString();
		// Zero or negative gold hides the whole parent row, not only the number.
		if (info.goldEarned <= 0)
		{
			_goldEarnedValue.transform.parent.gameObject.SetActiveRecursively(false);
		}
		else
		{
			_goldEarnedValue.Text = info.goldEarned.ToString();
		}
		
		// Leader and top-player labels may be left unassigned on a slot, so each is filled only
		// when present.
		if (_leaderName != null)
		{
			_leaderName.Text = info.leaderName;
		}
		if (_topPlayerName != null)
		{
			_topPlayerName.Text = info.topPlayerName;
		}
	}
}

public class EndSeasonPopup : MonoBehaviour 
{
	public SpriteText _guildName;
	public GuildCrest _guildCrest;
	public SpriteText _winnersLabel;
	public UIButton _okButton;
	public InOutAnimation _inOutAnimation;
	public EndSeasonContent[] _contents;
	
	public bool IsActive { get; protected set; }
	
	void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, false, false);
		
		IsActive = true;
		
		_okButton.scriptWithMethodToInvoke = this;
		_okButton.methodToInvoke = "OnOkClick";
		
		_winnersLabel.gameObject.SetActiveRecursively(false);
		
		_inOutAnimation.SampleInAnimationStart();
	}
	
	void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}
	
	void SetInfo(SeasonWinnerInfo[] infos)
	{
		for (int i = 0; i < _contents.Length; i++)
		{
			// Surplus slots are hidden, so three slots with two winners show ranks 1 and 2 only.
			if (i < infos.Length)
			{
				_contents[i].Init(infos[i], i + 1);
				
				// The label is revealed only when the player's own guild is among the winners and
				// earned gold this season.
				if (CacheGuild.IsInGuild() 
					&& CacheGuild.PlayerGuild.id == infos[i].id
					&& CacheGuildInternal.SeasonGoldEarned > 0)
				{
					// After this replacement the placeholder is gone from the label text, so any
					// later match leaves the text unchanged.
					_winnersLabel.Text = _winnersLabel.Text.Replace("|GOLD|",CacheGuildInternal.SeasonGoldEarned.ToString());
					_winnersLabel.gameObject.SetActiveRecursively(true);
				}	
			}
			else
			{
				_contents[i].gameObject.SetActiveRecursively(false);
			}
		}
		_inOutAnimation.PlayInAnimation();
	}
	
	public void Init()
	{
		StartCoroutine(GetSeasonWinners());
	}
	
	IEnumerator GetSeasonWinners()
	{
		TopSeasonWinnersRequest request = new TopSeasonWinnersRequest();
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion ());
		// A failure, a null result or an empty array skips display, and still marks the season
		// results as seen.
		if (request.WasSuccessful() && request.Result != null && request.Result.Length > 0)
		{
			SetInfo(request.Result);
		}
		else
		{
			FinishedAnimation();
		}
	}
	
	void OnOkClick()
	{
		// The callback is set before the out-animation starts, so destruction waits for the
		// animation to end.
		_inOutAnimation.EventOutAnimationFinished = FinishedAnimation;
		_inOutAnimation.PlayOutAnimation();
	}
	
	void FinishedAnimation()
	{
		CacheGuildInternal.UpdateLastSeasonResultsSeen();
		Destroy(gameObject);
		IsActive = false;
	}
}
