/*
 * Drives the display of one running research. Each frame it shows the next level and time left,
 * the progress fraction and a gold hurry cost. HurryClicked spends that gold through a hurry
 * request, guarded so each level is hurried at most once.
 */
using UnityEngine;

public class ResearchOngoing : MonoBehaviour
{
	public GenericBar 		progressBar;
    public CurrencyField	_hurryCost;
	public GameObject		_maxLevel;
	
	private WarmasterResearch _research;

    private int _hurryValue;
    /// <summary>
    /// Level last hurried, where -1 means none. Init resets it for a new research.
    /// </summary>
    private int _hurriedUpToLevel = -1;

	public void Init(WarmasterResearch research)
	{
		_research = research;
        _hurriedUpToLevel = -1;
	}

	void OnEnable()
	{
		Update();	
	}
	
	void Update()
	{
		if (!CentralCache.HasLoaded())
		{
			return;
		}
		
		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(_research);
		var nextLevelTable = TBTable.Info.WarmasterResearches.GetResearchNextLvl(researchBasicInfo.schemaResearch.current);
		if(nextLevelTable == null)
			return;
		
		_maxLevel.SetActiveRecursively( false);
		
		int seconds = researchBasicInfo.GetUpgradeTimeRemainingInSeconds();
		progressBar.SetText("lvl "+researchBasicInfo.schemaResearch.current.NextLevel+" - "+TimeUtil.SecondsToString(seconds));
        progressBar.SetPercentage(researchBasicInfo.GetUpgradePercentage());
		
        float goldPerSecond = CacheHomeCastle.GetHurryGoldCostPerSecond();
        // The cost rounds up. For example, 125 seconds at 0.1 gold per second is 12.5, shown and
        // charged as 13.
        _hurryValue = Mathf.CeilToInt(seconds * goldPerSecond);
        _hurryCost.SetupForCurrency(Currency.Gold, _hurryValue);
	}

    private void HurryClicked()
    {
        ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(_research); 
        int currentLevel = researchBasicInfo.schemaResearch.current.level;
        // Ignores the click once this level was hurried or while progress is still zero.
        if (_hurriedUpToLevel >= currentLevel || researchBasicInfo.GetUpgradePercentage() == 0)
        {
            return;
        }

        Price price = new Price(Currency.Gold, _hurryValue);
		
		var missing = CacheTeamInfo.AmountMissingToPay(price);
        
		if (missing == null)
		{
			PrefabBank.Instance.ShowPurchaseFeedback(GetComponentInChildren<UIButton>().transform.position);
			
			HurryResearchRequest request = new HurryResearchRequest(_research, price);
			RequestQueue.Instance.Add(request);
            _hurriedUpToLevel = currentLevel;
		}
		else
		{
            var popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            // The popup's retry calls HurryClicked again with the hurry value current at that
            // time.
            popup.Init(missing, HurryClicked, AnalyticsLogger.GoldSpentEvents.ResearchHurry);
		}
    }
}
