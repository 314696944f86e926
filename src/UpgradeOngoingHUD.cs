/*
 * Abstract base for the floating panels that track an ongoing task, tagged by Type. Subclasses set
 * Type and EventOnFinished in their Init, call InitIcon and Show, and each frame feed the
 * remaining time to UpdateBarAndLabels, which recomputes the gold hurry price. Hide clears the
 * display and fires EventOnFinished. A hurry click, wired by name in Awake, goes through
 * OnHurryClick and TryToHurry. It reaches the subclass's Hurry only when the player can pay;
 * otherwise it opens a not-enough-resources popup that retries the click.
 */
using UnityEngine;
using System;

public abstract class UpgradeOngoingHUD : MonoBehaviour 
{
    public enum UpgradeOngoingType
    {
        Building,
        Research,
        Archer,
        Catapult,
        TrainHero
    }

	public InOutAnimation _inOutAnimation;
	public Transform _maximumYAnchor;
	public Transform _iconAnchor;
	public GenericBar _progressBar;
	public UIButton _hurryButton;
	public CurrencyField _hurryCost;
	private float _z;
	private GameObject _icon;
	private bool _canHurry;
	private bool _inputEnabled;
	/// <summary>
	/// This is set on every UpdateBarAndLabels call, so the subclasses' Hurry sends the price
	/// computed from the latest remaining time.
	/// </summary>
	protected Price _hurryPrice;
	/// <summary>
	/// Invoked by Hide with this panel as its argument; it may be null.
	/// </summary>
	protected System.Action<UpgradeOngoingHUD> EventOnFinished;
	
	public InOutAnimation InOutAnim
	{
		get
		{
			return _inOutAnimation;
		}
	}

	public Transform MaximumYAnchor
	{
		get {
			return _maximumYAnchor;
		}
	}

	public bool Displayed { get; set; }
    public UpgradeOngoingType Type { get; protected set; }

	private void Awake()
	{
		Displayed = false;
		_canHurry = false;
		_inputEnabled = true;
		_hurryButton.scriptWithMethodToInvoke = this;
		// The button finds its handler by name, so this string must match OnHurryClick.
		_hurryButton.methodToInvoke = "OnHurryClick";	
	}
	
	protected virtual void Update()
	{
		// Disable renderer as _hurryButton takes a hold of it (as it is an UIButton)
		if( this.gameObject.renderer.enabled == true )
		{
			this.gameObject.renderer.enabled = false;	
		}
		
		ConsumeTouchEvents();
	}
	
	private void SetInputEnabled(bool enable)
	{
		_hurryButton.controlIsEnabled = enable;
		_hurryButton.collider.enabled = enable;
	}
	
	private void ConsumeTouchEvents()
	{
		// Touch marking is skipped while no input manager instance exists.
		if( InputInfo.Instance != null )
		{
			TouchInfo touchInfo = InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, _hurryButton.gameObject);
			if (touchInfo != null)
			{
				if (touchInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					// Marking the tap as button-acting lets other tap handlers that check the
					// flag, such as WorldMapBoard, skip it.
					touchInfo.buttonActing = true;
				}
			}
		}
	}

	protected void UpdateBarAndLabels(string textInBar, float upgradePercentage, int secondsRemaining)
	{
		int roundedSecondsRemaining = secondsRemaining;
		// Negative remaining time is clamped to zero, so the label never shows negative time and
		// the price never drops below zero.
		if( roundedSecondsRemaining < 0 )
		{
			roundedSecondsRemaining = 0;	
		}
		_progressBar.SetText(textInBar + TimeUtil.SecondsToRoundString(roundedSecondsRemaining));
		_progressBar.SetPercentage(upgradePercentage);

		float hurryGoldCostPerSecond = CacheHomeCastle.GetHurryGoldCostPerSecond();
		// The price rounds up: 12 seconds at 0.25 gold per second is exactly 3 gold, while 13
		// seconds gives 3.25, charged as 4.
		_hurryPrice = new Price(Currency.Gold, Mathf.CeilToInt(roundedSecondsRemaining * hurryGoldCostPerSecond));
		_hurryCost.SetupForCurrency(Currency.Gold, _hurryPrice.amount);
		
		// Disable button if the hurry cost is 0 gold (for example archer training for 3 secs no longer cost gold
		_hurryButton.controlIsEnabled = _hurryPrice.amount > 0;
	}

	protected void InitIcon(GameObject instantiatedIcon)
	{
		if (_icon != null)
		{
			// The old icon is destroyed first so that re-initialising does not stack icons under
			// the anchor.
			GameObject.Destroy(_icon);
		}

		_icon = instantiatedIcon;

		_icon.transform.parent = _iconAnchor;
		_icon.transform.localPosition = Vector3.zero;
		_icon.transform.localScale = Vector3.one;
		_icon.layer = 14;
	}

	private void OnHurryClick() 
	{ 
		// Clicks are also ignored while any popup is open, including the not-enough-resources
		// popup this panel opens itself.
		if( _canHurry && _inputEnabled && !PopupManager.Instance.IsAnyPopupOpen() )
		{
			 // Clearing _canHurry first stops repeated clicks from sending a second hurry before
			 // the first is handled.
			 _canHurry = false;
			TryToHurry();
		}
	}
	
	private void TryToHurry()
	{
		CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay( _hurryPrice );
		if( missing == null )
		{
			PrefabBank.Instance.ShowPurchaseFeedback( _hurryButton.transform.position );
			Hurry();
		}
		else
		{
			NotEnoughResourcesPopup popup = Instantiate( PrefabBankManagement.Instance.notEnoughResourcesPopup ) as NotEnoughResourcesPopup;
			popup.Init(missing, new System.Action(OnHurryClick), AnalyticsLogger.GoldSpentEvents.BuildingHurry);
			// _canHurry is restored on a shortfall so the popup's retry can pass through
			// OnHurryClick again.
			_canHurry = true;
		}
	}
	
	public void Show()
	{
		Displayed = true;
		_canHurry = true;
	}
	
	public void Hide()
	{
		Displayed = false;
		_canHurry = false;

		// The callback fires on every Hide call; the subclasses call Hide only while Displayed is
		// true, so it fires once per display.
		if (EventOnFinished != null)
		{
			EventOnFinished(this);
		}
	}

	public void EnableInput( bool enable ) {
		_inputEnabled = enable;
	}
	
	public void BumpHurryButton(){
		( (MonoBehaviour)_hurryButton ).GetComponent<ButtonAnimFeedback>().Bump();
	}

	/// <summary>
	/// Subclasses send their server request for _hurryPrice here; it is reached only after the
	/// funds check passes.
	/// </summary>
	protected abstract void Hurry();
	

    /// <summary>
    /// Each subclass returns a fixed building type: Keep, Warmaster or Armory in the variants here.
    /// </summary>
    protected abstract BuildingType BuildingTypeToReturnToAfterNotEnoughResourcesPopup{ get; }

    public UIButton HurryButton
    {
        get { return _hurryButton; }
    }
}
