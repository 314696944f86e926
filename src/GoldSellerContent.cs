/*
 * Drives one shop entry that sells gold for cash, exchanges gold for silver or stone, or opens
 * video or offer rewards, depending on Mode. A controller calls Init once with the mode, an
 * InAppListener and an index. Init places the icon, hides the value labels and runs SetupButton,
 * SetupIcons and SetupTitle, which all read the stored mode. The controller then pushes text
 * through EarningsValue and CostValue, which reveal the labels and turn off the loading
 * indicators, and through IsAvailable, which swaps the enabled and disabled button sprites. Clicks
 * go back to the listener with the stored index.
 */
using System;
using UnityEngine;

public class GoldSellerContent : BaseContent {
	/// <summary>
	/// Inapp entries index this with inAppIndex, so the five titles match indices 0 to 4.
	/// </summary>
	private static readonly string[] inappTitles = new string[] {"GOLD BASKET", "GOLD BOX", "GOLD CRATE", "GOLD CHEST", "GOLD TREASURE"};
	/// <summary>
	/// Exchange entries index this with inAppIndex, so valid exchange indices are 0 to 2.
	/// </summary>
	private static readonly string[] silverExchangeTitles = new string[] {"10% STORAGE", "50% STORAGE", "FILL STORAGE"};
	private static readonly string[] stoneExchangeTitles = new string[] {"10% STORAGE", "50% STORAGE", "FILL STORAGE"};
	private static readonly string[] tapjoyTitles = new string[] {"GOLD SACK"};
	private static readonly string videoRewardTitle = "GOLD SACK";
	
	public PackedSprite background;
	
	public SpriteText earningsLabel;
	public GameObject earningsLoadingIndicator;
	public CurrencyField earningsField;
	/// <summary>
	/// Set once a value arrives. OnEnable reads it so that a re-enabled entry doesn't show the
	/// loading indicator again.
	/// </summary>
	private bool earningsSet = false;
	
	public SpriteText costLabel;
	public GameObject costLoadingIndicator;
	public CurrencyField costField;
	private bool costSet = false;
	
	public ChestIconBank iconBank;
	public Transform iconContainer;
	
	public PackedSprite titleBackground;
	public SpriteText titleLabel;
	
	// In order to limit the shader gets calls when we can't buy (and the icon is empty)
	// We'll split into two buttons.
	public UIButton _costButton;
	public SpriteBase[] _costButtonPieces; // The pieces that look "enabled"
	
	public SpriteBase[] _disabledButton; // The pieces that look "disabled"
	
	public UIButton _specialOffersButtons;
	
	/// <summary>
	/// Both stay Invalid until SetupIcons runs. Tapjoy and VideoRewards modes leave them Invalid,
	/// so their values are drawn with Currency.Invalid.
	/// </summary>
	private Currency costCurrency = Currency.Invalid;
	private Currency earningsCurrency = Currency.Invalid;
	
	private InAppListener listener;
	private int inAppIndex;
	private Mode mode;
	
	/// <summary>
	/// The setter toggles the renderers at once, and Update re-applies the same split every frame
	/// while the object is active.
	/// </summary>
	public bool IsAvailable {
		get { return isAvailable; }
		set {
			isAvailable = value;
			SetRenderer(_costButtonPieces, value);
			if (_disabledButton != null) {
				SetRenderer(_disabledButton, !value);
			}
		}
	}
	private bool isAvailable = false;
	
	public string EarningsValue {
		set {
			earningsLabel.renderer.enabled = true;
			earningsLoadingIndicator.SetActiveRecursively(false);
			earningsField.SetupForCurrency(earningsCurrency, value, false);
			earningsSet = true;
		}
	}
	
	public string CostValue {
		set {
			costLabel.renderer.enabled = true;
			costLoadingIndicator.SetActiveRecursively(false);
			// Inapp costs are preformatted price text shown as dollars. Every other mode parses
			// the text as an int, so it must be whole-number text such as "25", or int.Parse
			// throws.
			if (mode != Mode.Inapp) {
				costField.SetupForCurrency(costCurrency, int.Parse(value));
			} else {
				costField.SetupForCurrency(Currency.Dollar, value, false);
			}
			costSet = true;
		}
	}
	
	public enum Mode {Inapp, ExchangeGoldForSilver, ExchangeGoldForStone, Tapjoy, VideoRewards}
	
	public void Init(Mode mode, InAppListener listener, int index)
	{
		this.mode = mode;
		this.listener = listener;
		inAppIndex = index;
		
		// setup icons
		GameObject icon = iconBank.InstantiateIcon(mode, index);
		icon.transform.parent = iconContainer;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		
		// hide labels
		earningsLabel.renderer.enabled = false;
		costLabel.renderer.enabled = false;
		
		SetupButton(mode);
		SetupIcons();
		SetupTitle();
	}
	
	/// <summary>
	/// Each mode wires exactly one button by method name. VideoRewards and Tapjoy wire the special
	/// offers button and move the cost button 100 units up in world space. The other modes wire the
	/// cost button and move the special offers button instead. Renaming OnVideoRewardsClick,
	/// SpecialOfferClick or CostClick breaks the matching click.
	/// </summary>
	private void SetupButton(Mode mode)
	{
		if (mode == Mode.VideoRewards)
		{
			_specialOffersButtons.scriptWithMethodToInvoke = this;
			_specialOffersButtons.methodToInvoke = "OnVideoRewardsClick";
			SpriteText buttonText = _specialOffersButtons.GetComponentInChildren<SpriteText>();
			buttonText.Text = "VIDEO OFFERS";
			
			Vector3 position = _costButton.gameObject.transform.position;
			position.y += 100;
			_costButton.gameObject.transform.position = position;
		}
		else if (mode == Mode.Tapjoy)
		{
			_specialOffersButtons.scriptWithMethodToInvoke = this;
			_specialOffersButtons.methodToInvoke = "SpecialOfferClick";
			_specialOffersButtons.Text = "SPECIAL OFFERS";
			
			Vector3 position = _costButton.gameObject.transform.position;
			position.y += 100;
			_costButton.gameObject.transform.position = position;
		}
		else
		{
			_costButton.scriptWithMethodToInvoke = this;
			_costButton.methodToInvoke = "CostClick";
			
			Vector3 position = _specialOffersButtons.gameObject.transform.position;
			position.y += 100;
			_specialOffersButtons.gameObject.transform.position = position;
		}
		
	}
	
	private void SetupIcons()
	{
		switch (mode) {
		case Mode.Inapp:
			earningsCurrency = Currency.Gold;
			costCurrency = Currency.Dollar;
			break;
		case Mode.ExchangeGoldForSilver:
			earningsCurrency = Currency.Silver;
			costCurrency = Currency.Gold;
			break;
		case Mode.ExchangeGoldForStone:
			earningsCurrency = Currency.Stone;
			costCurrency = Currency.Gold;
			break;
		}
	}
	
	/// <summary>
	/// Tapjoy always takes its single title and VideoRewards a fixed title, so neither mode indexes
	/// an array with inAppIndex. The controller passes index 5 for them, which the five chest
	/// titles couldn't hold.
	/// </summary>
	private void SetupTitle()
	{
		string[] titleSource = null;
		switch (mode) {
			case Mode.Inapp:
			titleSource = inappTitles;
			break;
		case Mode.ExchangeGoldForSilver:
			titleSource = silverExchangeTitles;
			break;
		case Mode.ExchangeGoldForStone:
			titleSource = stoneExchangeTitles;
			break;
		case Mode.Tapjoy:
			titleSource = tapjoyTitles;
			break;
		}
		
		if (mode == Mode.Tapjoy)
		{
			titleLabel.Text = titleSource[0];
		}
		else if (mode == Mode.VideoRewards)
		{
			titleLabel.Text = videoRewardTitle;
		}
		else
		{
			titleLabel.Text = titleSource[inAppIndex];
		}
	}
	
	private void Update()
	{
		if (gameObject.active) {
			SetRenderer(_costButtonPieces, isAvailable);
			SetRenderer(_disabledButton, !isAvailable);
		}
	}
	
	/// <summary>
	/// Shows each loading indicator only while its value is unset. For example, with the cost set
	/// and the earnings pending, only the earnings indicator is active.
	/// </summary>
	private void OnEnable()
	{
		earningsLoadingIndicator.SetActiveRecursively(!earningsSet);
		costLoadingIndicator.SetActiveRecursively(!costSet);
		
	}
	
	private void OnVideoRewardsClick()
	{
		WatchVideoPopupController popup = UnityEngine.Object.Instantiate(PrefabBankManagement.Instance.videoAdsPopup) as WatchVideoPopupController;
		if (popup != null)
		{
			popup.Init();
		}
	}
	
	private void SpecialOfferClick()
	{
		TapjoyManager.Instance.ShowOffers();
	}

	/// <summary>
	/// Inapp purchases go through only when IsAvailable is set. Exchange clicks are always
	/// forwarded, and the listener checks availability itself. Tapjoy and VideoRewards never reach
	/// here, because their cost button isn't wired.
	/// </summary>
	private void CostClick() {
		switch (mode) {
		case Mode.Inapp:
			if (IsAvailable) {
				listener.InAppIndex(inAppIndex);
			}
			break;
		case Mode.ExchangeGoldForSilver:
			listener.ExchangeGoldForSilver(inAppIndex);
			break;
		case Mode.ExchangeGoldForStone:
			listener.ExchangeGoldForStone(inAppIndex);
			break;
		}
	}
}
