/*
 * Shows one hero's life on its armory card. Update polls the cached life info each frame and,
 * while restoring, fills the bar, the countdown and the gold cost. On each switch between full and
 * restoring it reruns OnEnable and the card's Refresh, so the icons and buttons are laid out
 * again. The heal button buys an immediate restore at the cached price.
 */
using UnityEngine;
using System;

public class ArmoryLifeBar : MonoBehaviour 
{
	public GenericBar				_lifeBar;
    public CurrencyField _costField;
	public GameObject				_hpIcon;
	public GameObject				_deadIcon;
	public SpriteText				_timeLabel;
    public UIButton _healButton;

	public ArmoryContent			_content;

	public VisualEffect	_healFeedback;
	public VisualEffect	_reviveFeedback;
	
	GameObject _currentEffect;
	
	/// <summary>
	/// Starts true, so the first full-life frame counts as a switch and refreshes the icons.
	/// </summary>
	bool _isHealing = true;
	public bool IsHealing {
		get { return _isHealing; }
	}
	
	public bool Enabled {
		get; 
		set;
	}
	
	void OnDisable() 
	{
		if(_currentEffect != null) 
		{
			Destroy(_currentEffect);
		}
	}
	
	public void OnEnable() 
	{		
		LifeInfo heroLifeInfo = CacheLife.GetLifeInfo (_content.Type);		
		UpdateIcons(heroLifeInfo);
	}

    public void Init() {
		Enabled = true;
        
		_healButton.scriptWithMethodToInvoke = this;
		_healButton.methodToInvoke = "OnRestoreButtonClick";
		OnEnable();
    }
	
	void OnRestoreButtonClick () {
		Restore();
	}
	
	/// <summary>
	/// A null missing amount means the price is affordable. The effect is the revive one when the
	/// hero is dead and the heal one otherwise; it lives 3 seconds and is tracked so OnDisable can
	/// remove it early. When the price is not affordable, a not-enough-resources popup opens with
	/// no retry callback.
	/// </summary>
	void Restore() {
		Price price = CacheLife.GetRestorePrice(_content.Type);
		CurrencyAmount missingValue = CacheTeamInfo.AmountMissingToPay(price);
		if (missingValue == null) {
			PrefabBank.Instance.ShowPurchaseFeedback(_healButton.transform.position);
			CharInformation charInfo = CacheTeamInfo.GetCharInformationForHero(_content.Type);
			VisualEffect healEffect = Instantiate(charInfo.dead ? _reviveFeedback : _healFeedback) as VisualEffect;
			healEffect.transform.position = _content._heroContainer.position;
			healEffect.transform.parent = _content.transform;
			healEffect.Play();
			Destroy(healEffect.gameObject, 3.0f);
			_currentEffect = healEffect.gameObject;
			
			CacheLife.RestoreLife(charInfo, price);
		}
		else {
			NotEnoughResourcesPopup notEnoughResourcesPopup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			notEnoughResourcesPopup.Init(missingValue, null, AnalyticsLogger.GoldSpentEvents.Heal);
		}
	}
	
	void Update() {
		if (_content != null) {
			LifeInfo lifeInfo = CacheLife.GetLifeInfo(_content.Type);
			// A missing life record and zero remaining time both mean full health; while full,
			// each frame hides the heal button, shows "FULL" and refreshes the card.
			if (lifeInfo == null || lifeInfo.timeToRestoreInSeconds <= 0) {
				if (_isHealing) OnEnable();
				_isHealing = false;
                Hierarchy.EnsureGameObjectActivity(_healButton, false);
				_lifeBar.SetPercentage(1.0f);
				_timeLabel.Text = "FULL";
				_content.Refresh();
			}
			else {
				// On the switch from full, the card lays its buttons out again, so the heal button shows.
				if (!_isHealing) {
					_isHealing = true;
					OnEnable();
					_content.Refresh();
				}
				_lifeBar.SetPercentage(lifeInfo.percentage);
				_timeLabel.Text = TimeUtil.SecondsToString(lifeInfo.timeToRestoreInSeconds);
                _costField.SetupForCurrency(Currency.Gold, CacheLife.GetRestorePrice(_content.Type).amount.ToString(), false);
			}
		}
	}
	
	void UpdateIcons(LifeInfo lifeInfo) {
		// With Enabled false, both icons are hidden whatever the life state.
		_hpIcon.SetActiveRecursively (Enabled && !lifeInfo.dead);
		_deadIcon.SetActiveRecursively(Enabled && lifeInfo.dead);
	}
}
