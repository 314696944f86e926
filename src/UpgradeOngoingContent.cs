/*
 * A panel for an ongoing timed task, with a progress bar and a gold hurry button. Subclasses call
 * InitIcon, then UpdateBarAndLabels, which recomputes the hurry price from the remaining seconds.
 * A click on the button, routed by name to OnHurryClick in Awake, checks the player's funds and
 * either calls Hurry or opens a not-enough-resources popup that retries the click. Show and Hide
 * gate clicks through _canHurry, and EnableInput gates them separately.
 */
using UnityEngine;
using System;

public class UpgradeOngoingContent : MonoBehaviour
{
	public InOutAnimation _inOutAnimation;
	public Transform _maximumYAnchor;
	public Transform _iconAnchor;
	public GenericBar _progressBar;
	public UIButton _hurryButton;
	public SpriteText _hurryCostLabel;
	private GameObject _icon;
	private bool _canHurry;
	private bool _inputEnabled;
	private Price _hurryPrice;

	protected void Hurry()
	{
	}

    protected BuildingType BuildingTypeToReturnToAfterNotEnoughResourcesPopup { get; set; }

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

	private void Awake()
	{
		Displayed = false;
		_canHurry = false;
		_inputEnabled = true;
		// The button finds its handler by method name, so this string must match the OnHurryClick
		// method.
		_hurryButton.scriptWithMethodToInvoke = this;
		_hurryButton.methodToInvoke = "OnHurryClick";	
	}
	
	protected virtual void Update()
	{
		ConsumeTouchEvents();
	}
	
	private void SetInputEnabled(bool enable)
	{
		_hurryButton.controlIsEnabled = enable;
		_hurryButton.collider.enabled = enable;
	}
	
	private void ConsumeTouchEvents()
	{
		// A tap on the hurry button is marked as button-acting so that handlers checking that
		// flag, such as WorldMapBoard, ignore it.
		TouchInfo touchInfo = InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, _hurryButton.gameObject);
		if (touchInfo != null)
		{
			if (touchInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				touchInfo.buttonActing = true;
			}
		}
	}

	protected void UpdateBarAndLabels(string textInBar, float upgradePercentage, int secondsRemaining)
	{
		_progressBar.SetText(textInBar + TimeUtil.SecondsToString(secondsRemaining));
		_progressBar.SetPercentage(upgradePercentage);

		float hurryGoldCostPerSecond = CacheHomeCastle.GetHurryGoldCostPerSecond();
		// The price rounds up: 45 seconds at 0.1 gold per second is 4.5, charged as 5 gold.
		_hurryPrice = new Price(Currency.Gold, Mathf.CeilToInt(secondsRemaining * hurryGoldCostPerSecond));
		_hurryCostLabel.Text = _hurryPrice.amount.ToString();
		_hurryCostLabel.SetColor(CurrencyUtil.GetColor(Currency.Gold));
	}

	protected void InitIcon(GameObject instantiatedIcon)
	{
		// The previous icon is destroyed so that re-initialising leaves only one icon under the
		// anchor.
		if (_icon != null)
		{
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
		if( _canHurry && _inputEnabled )
		{
			 // _canHurry is cleared before trying so a second click cannot send another hurry; it
			 // is restored only when funds are short.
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
			// The popup gets OnHurryClick as its retry action, so a retry passes the same checks
			// again.
			popup.Init(missing, new System.Action(OnHurryClick), AnalyticsLogger.GoldSpentEvents.BuildingHurry);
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
	}

	public void EnableInput( bool enable ) {
		_inputEnabled = enable;
	}
	
	public void BumpHurryButton(){
		( (MonoBehaviour)_hurryButton ).GetComponent<ButtonAnimFeedback>().Bump();
	}
}
