/*
 * Panel shown while a player group travels: it hosts a WorldMapQuestUI for the destination,
 * refreshes the remaining travel time each frame and offers a paid fast-travel button. Init must
 * run first, since it stores the group, hooks the out-animation and fetches the fast-travel
 * research that Update reads. Show plays the in-animation and enables per-frame updates; Hide
 * stops them and plays the out-animation, which deactivates the object when it finishes. The price
 * comes from the fast-travel table at the player's level and is checked against the bank balance
 * each frame and on press.
 */
using System;
using Privetor.Zombie;
using Privetor.Zombie.Client;
using UnityEngine;

public class WorldMapTravelUI : MonoBehaviour
{
	public WorldMapQuestUI _iconGroup;
	public SpriteText _durationLabel;
	public InOutAnimation _inOutAnimation;
	public UIButton _fastTravelButton;
	public SpriteBase[] _enabledButtonPieces;
	public SpriteBase[] _disabledButtonPieces;
	public CurrencyField _fastTravelCurrencyField;
	public Transform _feedbackAnchor;
    
	/// <summary>
	/// Forwards to the embedded quest UI, so listeners set here fire from its taps.
	/// </summary>
	public System.Action<UpperTileInfoQuest> EventFocusQuest
	{
		get
		{
			return _iconGroup.EventFocusQuest;
		}
		set
		{
			_iconGroup.EventFocusQuest = value;
		}
	}
    
	public System.Action<string, IntVector2, string> EventFocusEnemyCastle
	{
		get
		{
			return _iconGroup.EventFocusEnemyCastle;
		}
		set
		{
			_iconGroup.EventFocusEnemyCastle = value;
		}
	}
    
	public System.Action EventFastTravel;
    
	private Currency _fastTravelCurrencyType;
	private bool _hasEnoughResource = true;

	private PlayerGroupInMap _group;
	private bool _update;
	/// <summary>
	/// Kept after creation; the message is only created while this is null.
	/// </summary>
	private FeedbackLabel _notEnoughSilverFeedback;
	private ResearchBasicInfo _fastTravelResearch;
    
	public void Init(PlayerGroupInMap playerGroup)
	{
		_group = playerGroup;
		_inOutAnimation.EventOutAnimationFinished += OutAnimationFinished;
		_fastTravelCurrencyField.SetupForCurrency(_fastTravelCurrencyType, TBTable.Info.FastTravel.GetPricePerLevel(CacheTeamInfo.GetPlayerLevel()));
		_fastTravelCurrencyField.gameObject.SetActiveRecursively(false);
		_fastTravelResearch = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.FastTravel);
	}
	
	public void Setup(UpperTileInfoQuest quest)
	{
		Show();
		_iconGroup.Setup(quest);
	}
	
	public void Setup(string enemyCastleId, IntVector2 enemyCastlePosition)
	{
		Show();
		_iconGroup.Setup(enemyCastleId, enemyCastlePosition);
	}
	
	public void Show()
	{
		_inOutAnimation.SampleInAnimationStart();
		_inOutAnimation.PlayInAnimation(0f);
		_update = true;
		gameObject.SetActiveRecursively(true);
	}

	public void Hide()
	{
		// Checking _update keeps repeated Hide calls from replaying the out-animation.
		if (gameObject.active && _update)
		{
			_update = false;
			_inOutAnimation.PlayOutAnimation(0f);
		}
	}

	public void OnFastTravelPressed()
	{
		// Pressing does nothing while the price field is hidden, which Update does when the
		// research is level 0 or the trip is short enough.
		if (_fastTravelCurrencyField.gameObject.active)
		{
			if (CacheTeamInfo.GetBankBalance(_fastTravelCurrencyType) >= TBTable.Info.FastTravel.GetPricePerLevel(CacheTeamInfo.GetPlayerLevel()))
			{
				PerformFastTravel();
			}
			else
			{
				if (_notEnoughSilverFeedback == null)
				{
					_notEnoughSilverFeedback = FeedbackLabelUtil.CreateNewMapLabel(1f);
					_notEnoughSilverFeedback.Setup(Color.red, "Not enough silver!", null, _feedbackAnchor.position + Vector3.forward, Vector3.down * 0.4f);
					_notEnoughSilverFeedback.gameObject.layer = _fastTravelButton.gameObject.layer;
				}
			}
		}
	}
	
	private void PerformFastTravel()
	{
		// The button is disabled and re-enabled within this same call; the request itself
		// completes later in a coroutine on RequestQueue.
		_fastTravelButton.controlIsEnabled = false;
		Vector2 fastTravelPos = _group.GetFinalFastTravelPosition();

		Price fastTravelPrice = new Price(_fastTravelCurrencyType, TBTable.Info.FastTravel.GetPricePerLevel(CacheTeamInfo.GetPlayerLevel()));
		FastTravelRequest fastTravelRequest = new FastTravelRequest(fastTravelPos.x, fastTravelPos.y, fastTravelPrice);
		RequestQueue.Instance.Add(fastTravelRequest);
		RequestQueue.Instance.StartCoroutine(fastTravelRequest.WaitForCompletion());

		_fastTravelButton.controlIsEnabled = true;
		// Hiding the price field blocks further presses until Update shows it again on the next
		// frame.
		_fastTravelCurrencyField.gameObject.SetActiveRecursively(false);

		if (EventFastTravel != null)
		{
			EventFastTravel();
		}
	}

	private void OutAnimationFinished()
	{
		gameObject.SetActiveRecursively(false);
	}

	public void Update()
	{
		if (_update)
		{
			_durationLabel.Text = TimeUtil.SecondsToString(Mathf.RoundToInt(_group.GetTravelDuration()));
			// Fast travel is offered only when the research has a level and the trip exceeds the
			// minimum; a minimum of 60 s hides it for a 45 s trip.
			if (_fastTravelResearch.schemaResearch.current.level == 0 || _group.GetTravelDuration() <= TBTable.Info.FastTravel.MinTravelTimeInSeconds)
			{
				Hierarchy.EnsureGameObjectActivity(_fastTravelCurrencyField.gameObject, false);
			}
			else
			{
				Hierarchy.EnsureGameObjectActivity(_fastTravelCurrencyField.gameObject, true);
             
				_fastTravelCurrencyField.SetupForCurrency(_fastTravelCurrencyType, TBTable.Info.FastTravel.GetPricePerLevel(CacheTeamInfo.GetPlayerLevel()));

				// Enough funds shows the enabled sprite set and hides the disabled one, and the
				// reverse when short.
				_hasEnoughResource = (CacheTeamInfo.GetBankBalance(_fastTravelCurrencyType) >= TBTable.Info.FastTravel.GetPricePerLevel(CacheTeamInfo.GetPlayerLevel()));
				SetRendererEnable(_enabledButtonPieces, _hasEnoughResource);
				SetRendererEnable(_disabledButtonPieces, !_hasEnoughResource);
			}
		}
	}

	private void SetRendererEnable(SpriteBase[] sprites, bool enableRenderer)
	{
		foreach (SpriteBase sprite in sprites)
		{
			sprite.renderer.enabled = enableRenderer;
		}
	}
}
