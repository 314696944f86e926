/*
 * Shows the time and cost of a research's next level, or a max-level marker when there is none.
 * Init, OnEnable and Refresh only set a dirty flag. Update does the work once per flag, and only
 * after the central cache has loaded.
 */
using UnityEngine;

public class ResearchAvailableInterface : MonoBehaviour
{
	public CurrencyField	_currencyField;
	public SpriteText		researchTime;
	
	public GameObject 		_durationObject;
	public GameObject		_maxLevel;

	private Price price;
	private WarmasterResearch research;
	

	/// <summary>
	/// Starts true so the first loaded frame fills the display.
	/// </summary>
	private bool dirty = true;
	
	public void Awake()
	{
		researchTime.Text = string.Empty;
	}

	public void Init(WarmasterResearch research)
	{
		this.research = research;
		Refresh();
	}

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		dirty = true;
	}

	void Update()
	{
		if (!CentralCache.HasLoaded())
		{
			dirty = true;
			return;
		}

		if (!dirty)
			return;
		
		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(research);
		
		var nextLevelTable = TBTable.Info.WarmasterResearches.GetResearchNextLvl(researchBasicInfo.schemaResearch.current);
		// With no next-level entry, the time and cost are hidden and the max-level marker is
		// shown.
		if (nextLevelTable != null)
		{
			int seconds = nextLevelTable.UpgradeTimeInSeconds;
			researchTime.Text = TimeUtil.SecondsToString(seconds);

			InitCost(nextLevelTable.GetUpgradePrice());
			_maxLevel.SetActiveRecursively(false);
		}
		else
		{
			HideTimeAndCostGroups();
		}
		
		dirty = false;
	}
	
	private void InitCost(Price price)
	{
		this.price = price;
		_currencyField.SetupForCurrency(price.currency, price.amount);
	}
	
	private void HideTimeAndCostGroups()
	{
		_currencyField.gameObject.SetActiveRecursively(false);
		researchTime.gameObject.SetActiveRecursively(false);
		_durationObject.SetActiveRecursively(false);
		_maxLevel.SetActiveRecursively(true);
	}
	
	public Price GetPrice()
	{
		return price;
	}
}
