/*
 * Progress panel for a hero training in progress. Each frame it shows time left and computes the
 * gold cost to finish now; the hurry button queues that purchase, and the cache's completion
 * callback refreshes the armory content and hides this panel, which also removes the listener in
 * OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainHeroOngoing : MonoBehaviour 
{
	public GenericBar _progressBar;
	public CurrencyField _hurryCostValue;
	public UIButton _hurryButton;

    public ArmoryContent _armoryContent;

	private int _hurryValue;
	private TrainHeroInfo _trainInfo;

	/// <summary>
	/// Set once a hurry request is sent and cleared only in OnEnable, so one purchase per showing
	/// of the panel.
	/// </summary>
	private bool _blockInput;

	private void OnEnable()
	{
		_blockInput = false;
		CacheTrainHeroInfo.AddCompleteTrainingListener(OnCompleteTraining);
		_trainInfo = CacheTrainHeroInfo.GetTrainHeroInfo();
	}
	
	private void OnDisable()
	{
		CacheTrainHeroInfo.RemoveCompleteTrainingListener(OnCompleteTraining);
	}
	
	// Use this for initialization
	private void Start () 
	{
		_hurryValue = 0;
		
		_hurryButton.scriptWithMethodToInvoke = this;
		_hurryButton.methodToInvoke = "OnHurryButton";
	}
	
	// Update is called once per frame
	private void Update () 
	{
		int buildingSecondsLeft;
		float percentage;
		// Remaining time is read fresh every frame from the training info captured in OnEnable.
		_trainInfo.GetUpgradeTimeRemainingAndPercentage(out buildingSecondsLeft, out percentage);

		_progressBar.SetText(TimeUtil.SecondsToString(buildingSecondsLeft));		
		_progressBar.SetPercentage(percentage);
		
		float hurryCost = CacheHomeCastle.GetHurryGoldCostPerSecond();
		// Cost rounds up: 91 seconds at 0.5 gold per second gives 45.5, charged as 46.
		_hurryValue = Mathf.CeilToInt(buildingSecondsLeft * hurryCost);
		_hurryCostValue.SetupForCurrency(Currency.Gold, _hurryValue);
	}

	private void OnHurryButton()
	{
        if (_blockInput)
        {
            return;
        }
        Price price = new Price(Currency.Gold, _hurryValue);
        CurrencyAmount cca = CacheTeamInfo.AmountMissingToPay(price);
		if(cca != null)
		{
			NotEnoughResourcesPopup popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			// Unlike the bazaar buy, no follow-up action is passed to the popup.
			popup.Init(cca, null, AnalyticsLogger.GoldSpentEvents.TrainHero);
			return;
		}

		PrefabBank.Instance.ShowPurchaseFeedback(_hurryButton.transform.position);

		StartCoroutine(UpgradeHero(price));

	}
	
	private IEnumerator UpgradeHero(Price price)
	{
        _blockInput = true;
		CompleteHurryHeroTrainingRequest request = new CompleteHurryHeroTrainingRequest(_trainInfo.charId, price);
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());
	}

	private void OnCompleteTraining()
	{
        _armoryContent.UpdateLevelInfo();
        _armoryContent.SetupLevelUpFX(_armoryContent._heroContainer);
        Hierarchy.EnsureGameObjectActivity(this, false);
	}
}
