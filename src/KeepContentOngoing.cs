/*
 * Drives the in-progress view for one keep asset, archer conscription or catapult reload. Every
 * frame it reads cached PvP state and updates a progress bar and a gold hurry cost. Init sets the
 * asset type and clears the hurried flag, and OnEnable refreshes at once so the bar is not stale
 * for a frame. HurryClicked pays the hurry cost in gold and queues a request, or opens a
 * not-enough-resources popup that retries it.
 */
using UnityEngine;

public class KeepContentOngoing : MonoBehaviour
{
	public GenericBar _progressBar;
	
	public CurrencyField _hurryCost;
	public UIButton _hurryButton;

	private KeepAsset _type;
	private int _hurryValue;
	private bool _hurried;
	
	public bool Hurried => _hurried;

	public void Init(KeepAsset type)
	{
		_type = type;
		_hurried = false;
	}
	
	void OnEnable()
	{
		this.Update();
	}
	
	
	void Update()
	{
		// Nothing updates until the cache has loaded, since all state comes from it.
		if(!CentralCache.HasLoaded())
		{
			return;
		}
		
		if(_type == KeepAsset.Archer)
		{
			ArcherConscriptionState state = CachePVP.GetArcherConscriptionState();
			// The bar only moves while archers are being added or the catapult is loading;
			// otherwise it keeps its last values.
			if(state.ArcherCount > 0)
			{
				int secondsToComplete = state.GetTimeToCompleteInSeconds();
				UpdateBarAndHurryCost(secondsToComplete,state.Ratio);
			}
		}
		else if(_type == KeepAsset.Catapult)
		{
			CatapultReloadState state = CachePVP.GetCatapultReloadState();
			if(state.CurrentState == CatapultReloadState.State.Loading)
			{
				int secondsToComplete = state.GetTimeToCompleteInSeconds();
				UpdateBarAndHurryCost(secondsToComplete,state.Ratio);
			}
		}
	}
	
	private void UpdateBarAndHurryCost(int secondsToComplete, float ratio)
	{
		_progressBar.SetText(TimeUtil.SecondsToString(secondsToComplete));
		_progressBar.SetPercentage(ratio);
					
		float hurryGoldPerSecond = CacheHomeCastle.GetHurryGoldCostPerSecond();
		// Rounds up, e.g. 91 seconds at 0.5 gold per second gives 45.5, charged as 46.
		_hurryValue = Mathf.CeilToInt(secondsToComplete * hurryGoldPerSecond);
		_hurryCost.SetupForCurrency(Currency.Gold,_hurryValue);
	}
	
	private void HurryClicked()
	{
		if(_hurried)
		{
			return;
		}
		
		Price price = new Price(Currency.Gold,_hurryValue);
		CurrencyAmount currencyMissing = CacheTeamInfo.AmountMissingToPay(price);
		
		// A null result means the full price can be paid.
		if(currencyMissing == null)
		{
			_hurryButton.controlIsEnabled = false;
			PrefabBank.Instance.ShowPurchaseFeedback(_hurryButton.transform.position);
			
			if(_type == KeepAsset.Archer)
			{
				HurryArchersRequest req = new HurryArchersRequest(price);			
				RequestQueue.Instance.Add(req);
			}
			else if(_type == KeepAsset.Catapult)
			{
				HurryCatapultRequest req = new HurryCatapultRequest(price);			
				RequestQueue.Instance.Add(req);
			}
			// Once set, further clicks return early until Init runs again; MenuKeepController
			// polls Hurried.
			_hurried = true;
		}
		else
		{
			NotEnoughResourcesPopup popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			// The popup gets HurryClicked as its callback so the hurry is retried once resources
			// are added.
			popup.Init(currencyMissing,HurryClicked,AnalyticsLogger.GoldSpentEvents.ReloadHurry);
		}
	}
}
