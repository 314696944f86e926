/*
 * Runs the gold shop menu. It waits for the central cache, fetches gold amounts, package ids and a
 * popular offer, builds a list of GoldSellerContent entries and acts as their InAppListener. Cash
 * purchases go through InAppManager and end in TransactionFinished via its event. Gold-for-silver
 * and gold-for-stone exchanges send their own request and call TransactionFinished themselves.
 * Exchange costs, earnings and availability are recomputed from cached bank limits, balances and
 * exchange ratios on every MenuRefresh. While the processing popup is active, further commands are
 * refused.
 */
using UnityEngine;
using System.Collections;

public class MenuGoldSellerController : MenuBaseController, InAppListener {

	/// <summary>
	/// These counts fix the list layout: five chest entries, then three silver and three stone
	/// exchange entries.
	/// </summary>
	private const int _goldContentCount = 5;
	private const int _conversionContentCount = 3;
	private const int _tapjoyContentCount = 1;
	
	public ContentList contentList;
	public GameObject goldSellerContent;
	public SuggestionBuy popularOfferContent;
	public Color popularOfferColor;
	public GameObject processingPopup;
	
	/// <summary>
	/// Set by StartTransaction and later used to look up the gold amount for feedback. A value of
	/// -1 means no cash purchase has started.
	/// </summary>
	private int indexSelected = -1;

	private int[] goldCostForSilverConversion;
	private int[] silverEarningForSilverConversion;
	private bool[] silverConversionAvailability;
	private int[] goldCostForStoneConversion;
	private int[] stoneEarningForStoneConversion;
	private bool[] stoneConversionAvailability;
	
	private int[] goldValues;

	private float[] cashValue;
	private string[] packageIds;
	private int popularOfferIndex = -1;
	private Currency _currencyToFocus = Currency.Gold;
	
	private GoldSellerContent[] contents;
	private GoldSellerContent _videoRewardsContent;
	private GoldSellerContent[] tapjoyContents;
	private GoldSellerContent[] chestContents;
	private GoldSellerContent[] exchangeSilverContents;
	private GoldSellerContent[] exchangeStoneContents;
	/// <summary>
	/// True only for cash purchases. Exchanges clear it, so ShowTransactionFeedback skips the gold
	/// label for them.
	/// </summary>
	private bool goldTransaction = false;
	private bool hasCashValues = false;
	private bool hasGoldValues = false;
	
	public string _feedbackStorageFull = "You have this!";
	public string _feedbackNotEnoughGold = "Not enough gold!";
	/// <summary>
	/// Time.time before which conversion feedback is suppressed. Each shown label pushes it one
	/// second ahead.
	/// </summary>
	private float _lastFeedbackTime = 0f;
	/// <summary>
	/// Stays 0 unless the video ads plugin is loaded when the contents are created; then it is 1.
	/// </summary>
	private int _videoRewardsContentCount;
	
	protected override void Awake()
	{
		base.Awake();
		
		processingPopup.SetActiveRecursively(false);
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		// Delegate removal matches on target and method, so this new delegate removes the one
		// added in Start.
		if(InAppManager.Instance != null)
			InAppManager.Instance.EventTransactionFinished -= new System.Action<bool>(TransactionFinished);
	}
	
	IEnumerator Start()
	{
		Init(BuildingTypeUtil.GetName(BuildingType.GoldSeller));
		
		// The request and MenuRefresh read cached state, so nothing proceeds until the cache has
		// loaded.
		while(!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		GoldSellerRequest request = new GoldSellerRequest();
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());
		
		if(request.WasSuccessful())
		{
			goldValues = request.goldValues;
			packageIds = request.packageIds;
			InAppManager.Instance.Setup(packageIds);
			// Subscribing before FinishPendingTransactions lets any transaction it finishes reach
			// TransactionFinished.
			InAppManager.Instance.EventTransactionFinished += new System.Action<bool>(TransactionFinished);
			InAppManager.Instance.FinishPendingTransactions();
			hasGoldValues = true;
			
			// MenuRefresh fills the exchange entries, so it must follow CreateContents.
			CreateContents();
			MenuRefresh();
			
			contentList.Init(contents);
			contentList.FocusContentAtIndex(0);
			
			// Setup popular content
			popularOfferIndex = request.popularOffer;
			popularOfferContent.Init(this, popularOfferIndex, popularOfferColor, "MOST POPULAR");
			
			// popularOffer indexes goldValues, so it has to be a valid chest index from 0 to 4.
			popularOfferContent.GoldValue = goldValues[popularOfferIndex].ToString();
			StartCoroutine(GetCashPrices());
			yield return null;
			
			// Focus indices follow the order CreateContents builds. With both video and Tapjoy
			// entries present, Gold or Dollar focuses index 2 (the first chest), Silver index 7
			// and Stone index 10.
			switch(_currencyToFocus)
			{
				case Currency.Gold:
				contentList.FocusContentAtIndex(_videoRewardsContentCount + 1);
				break;
			case Currency.Dollar:
				contentList.FocusContentAtIndex(_videoRewardsContentCount + 1);
				break;
			case Currency.Silver:
				contentList.FocusContentAtIndex(_videoRewardsContentCount + 1 + _goldContentCount);
				break;
			case Currency.Stone:
				contentList.FocusContentAtIndex(_videoRewardsContentCount + 1 + _goldContentCount + _conversionContentCount);
				break;
			}
			// InitFinished and the shop analytics event are reached only when the gold seller
			// request succeeded.
			InitFinished();
			AnalyticsManager.Instance.Logger.LogEnterShop();
		}
	}
	
	private bool CanIssueCommand()
	{
		// Commands wait for both cash prices and gold amounts and are refused while the processing
		// popup is up, so only one transaction runs at a time.
		return (hasCashValues && hasGoldValues && !processingPopup.active);
	}
	
	/// <summary>
	/// Takes effect only if called before Start reaches its focus switch.
	/// </summary>
	public void FocusOption(Currency currency)
	{
		_currencyToFocus = currency;
	}
	
	private static readonly float[] staticCashPrices = new float[] {4.99f, 9.99f, 19.99f, 49.99f, 99.99f};
	private void CreateContents()
	{
		int nextContentIndex = 0;
		// There are 11 entries for the chests and both exchanges, plus one for video rewards when
		// the plugin is loaded and one when a TapjoyManager exists, making 13 with both.
		int length = _goldContentCount + _conversionContentCount + _conversionContentCount; // Chest + Exch. Silver + Exch. Stone
		if (VideoAdsPluginManager.Instance.IsPluginLoaded())
		{
			_videoRewardsContentCount = 1;
			length += _videoRewardsContentCount;
		}
		if (TapjoyManager.Instance != null)
		{
			length += _tapjoyContentCount;
		}
		contents = new GoldSellerContent[length];
		
		if (_videoRewardsContentCount > 0)
		{
			_videoRewardsContent = CreateVideoRewardsContent();
			contents[nextContentIndex++] = _videoRewardsContent;
		}

		if (TapjoyManager.Instance != null)
		{
			tapjoyContents = new GoldSellerContent[_tapjoyContentCount];
			GoldSellerContent content = CreateTapjoyContent();
			tapjoyContents[0] = content;
			contents[nextContentIndex++] = content;
		}
		
		chestContents = new GoldSellerContent[_goldContentCount];
		for (int j = 0; j < _goldContentCount; j++)
		{
			GoldSellerContent content = CreateChestContent(j);
			chestContents[j] = content;
			contents[nextContentIndex++] = content;
		}
		
		exchangeSilverContents = new GoldSellerContent[_conversionContentCount];
		for (int j = 0; j < _conversionContentCount; j++)
		{
			GoldSellerContent content = CreateExchangeGoldForSilverContent(j);
			exchangeSilverContents[j] = content;
			contents[nextContentIndex++] = content;
		}
		
		exchangeStoneContents = new GoldSellerContent[_conversionContentCount];
		for (int j = 0; j < _conversionContentCount; j++)
		{
			GoldSellerContent content = CreateExchangeGoldForStoneContent(j);
			exchangeStoneContents[j] = content;
			contents[nextContentIndex++] = content;
		}
	}
	
	private GoldSellerContent CreateVideoRewardsContent()
	{
		GoldSellerContent content = CreateContent();
		content.Init(GoldSellerContent.Mode.VideoRewards, this, _goldContentCount); // We need a unique index for the content to render properly.
		content.EarningsValue = "Unlimited";
		content.IsAvailable = true;
		return content;
	}
	
	private GoldSellerContent CreateTapjoyContent()
	{
		GoldSellerContent content = CreateContent();
		int contentIndex = _goldContentCount; // We need a unique index for the content to render properly.
		content.Init(GoldSellerContent.Mode.Tapjoy, this, contentIndex);
		content.EarningsValue = "Unlimited";
		content.IsAvailable = true;
		return content;
	}
	
	private GoldSellerContent CreateChestContent(int index)
	{
		GoldSellerContent content = CreateContent();
		content.Init(GoldSellerContent.Mode.Inapp, this, index);
		// goldValues comes from the request, so this runs only after the request succeeded. The
		// cost arrives later from GetCashPricesLocally.
		content.EarningsValue = goldValues[index].ToString();
		content.IsAvailable = true;
		return content;
	}
	
	/// <summary>
	/// Exchange entries get their values and availability only from MenuRefresh.
	/// </summary>
	private GoldSellerContent CreateExchangeGoldForSilverContent(int index)
	{
		GoldSellerContent content = CreateContent();
		content.Init(GoldSellerContent.Mode.ExchangeGoldForSilver, this, index);
		return content;
	}
	
	private GoldSellerContent CreateExchangeGoldForStoneContent(int index)
	{
		GoldSellerContent content = CreateContent();
		content.Init(GoldSellerContent.Mode.ExchangeGoldForStone, this, index);
		return content;
	}
	
	private GoldSellerContent CreateContent()
	{
		// Each entry is a new instance of the prefab, handed to the list through contentList.Init.
		GameObject contentObject = UnityEngine.Object.Instantiate(goldSellerContent) as GameObject;
		return contentObject.GetComponent<GoldSellerContent>();
	}
	
	public override void MenuRefresh ()
	{
		// While the cache is desynchronized, the exchange entries keep their last values.
		if (CentralCache.IsDesynchronized())
			return;
		
		base.MenuRefresh ();
		SetupConversionRates();
		
		for (int i = 0; i < _conversionContentCount; ++i)
		{
			// Update conversion earnings
			exchangeSilverContents[i].EarningsValue = silverEarningForSilverConversion[i].ToString();
			exchangeSilverContents[i].CostValue = goldCostForSilverConversion[i].ToString();
			exchangeSilverContents[i].IsAvailable = IsConversionAvailable(Currency.Silver, i);

			exchangeStoneContents[i].EarningsValue = stoneEarningForStoneConversion[i].ToString();
			exchangeStoneContents[i].CostValue = goldCostForStoneConversion[i].ToString();
			exchangeStoneContents[i].IsAvailable = IsConversionAvailable(Currency.Stone, i);
		}
	}
	
	/// <summary>
	/// hasCashValues becomes true one frame after the prices are written, so purchases stay blocked
	/// until then.
	/// </summary>
	private IEnumerator GetCashPrices()
	{
		GetCashPricesLocally();
		
		yield return null;
		hasCashValues = true;
	}
	
	private void GetCashPricesLocally()
	{
		// Prices come from the fixed table, so index 2, for example, shows "19.99" as its cost.
		cashValue = staticCashPrices;
		
		for (int i = 0; i < _goldContentCount; i++)
		{
			var value = cashValue[i].ToString("0.00");
			if (popularOfferIndex == i) {
				popularOfferContent.CashValue = value;
			}
			
			chestContents[i].CostValue = value;
		}
	}
		
	public void InAppIndex(int index)
	{
		if (!CanIssueCommand())
			return;
		
		// cashValue is set by then, because CanIssueCommand requires hasCashValues.
		StartTransaction(index, cashValue[index]);
	}
	
	public void ExchangeGoldForSilver(int index)
	{
		// Any refusal, including a command blocked by CanIssueCommand, shows one of the two
		// feedback texts.
		if (!CanIssueCommand() || !IsConversionAvailable(Currency.Silver, index))
		{
			ShowConversionUnavailableFeedback(Currency.Silver, index);
			return;
		}
		
		StartCoroutine(ExchangeGoldForCurrency(Currency.Silver, goldCostForSilverConversion[index], silverEarningForSilverConversion[index], exchangeSilverContents[index]._costButton.transform.position));
	}
	
	public void ExchangeGoldForStone(int index)
	{
		if (!CanIssueCommand() || !IsConversionAvailable(Currency.Stone, index))
		{
			ShowConversionUnavailableFeedback(Currency.Stone, index);
			return;
		}
		
		StartCoroutine(ExchangeGoldForCurrency(Currency.Stone, goldCostForStoneConversion[index], stoneEarningForStoneConversion[index], exchangeStoneContents[index]._costButton.transform.position));
	}
	
	private void StartTransaction(int index, float price) 
	{
		indexSelected = index;
		goldTransaction = true;
		processingPopup.SetActiveRecursively(true);
		ChatManager.Instance.HideFromInteraction();
		
		InAppManager.Instance.Buy(index);
		
		if(GuildManager.Instance != null) GuildManager.Instance.GetDetailsPlayerGuildForced(false);
	}
	
	private IEnumerator ExchangeGoldForCurrency(Currency currency, int gold, int amount, Vector3 buttonPosition)
	{
		// Marks this as an exchange, so a later ShowTransactionFeedback skips the gold label.
		goldTransaction = false;
		
		CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(new Price(Currency.Gold, gold));
		// With too little gold, the coroutine stops before any popup or request, so no processing
		// state is left behind.
		if (missing != null)
		{
			yield break;
		}
		PrefabBank.Instance.ShowPurchaseFeedback(buttonPosition); // "Purchasing" feedback
		
		processingPopup.SetActiveRecursively(true);
		ChatManager.Instance.HideFromInteraction();
		
		ExchangeGoldForCurrencyRequest request = new ExchangeGoldForCurrencyRequest(currency, gold, amount);
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());
		
		if(request.WasSuccessful()) {
			AnalyticsManager.Instance.Logger.LogIAPConversion(currency, gold);
			// Only success is logged. On failure the processing popup closes without feedback.
			TransactionFinished(true);
		} else {
			TransactionFinished(false);
		}
	}
	
	/// <summary>
	/// The popup is closed and chat restored only while the popup exists and the cache isn't
	/// desynchronized. A success then adds feedback and refreshes the menu.
	/// </summary>
	public void TransactionFinished(bool success)
	{	
		if(processingPopup != null && !CentralCache.IsDesynchronized()) {
			processingPopup.SetActiveRecursively(false);
			ChatManager.Instance.Hide(1f);
		}
		
		if(success)
		{
			ShowTransactionFeedback();
		}
	}
	
	public void ShowTransactionFeedback()
	{
		// indexSelected picks the purchased chest's gold amount; index 1, for example, shows
		// goldValues[1] at every feedback location.
		if(!CentralCache.IsDesynchronized() && goldTransaction && indexSelected >= 0) {
			// feedback objects
			var goldAmount = new CurrencyAmount(Currency.Gold, goldValues[indexSelected]);
			FeedbackLabelUtil.CreateCurrencyFeedbackAtAllLocations(goldAmount);
		}
		
		MenuRefresh();
	}
	
	public override void OnBuyCurrencyButton (Currency currency)
	{
		
	}
	
	public override void OnCloseButton ()
	{
		base.OnCloseButton ();
	}
	
	/// <summary>
	/// Needs enough gold for the cost and the flag computed in SetupConversionRatesForCurrency. For
	/// example, a cost of 50 with 40 gold gives false whatever the flag says.
	/// </summary>
	private bool IsConversionAvailable(Currency currency, int index)
	{
		bool result = false;
		int goldCost = currency == Currency.Stone ? goldCostForStoneConversion[index] : goldCostForSilverConversion[index];
		if (CacheTeamInfo.GetBankBalance(Currency.Gold) >= goldCost)
		{
			result = currency == Currency.Stone ? stoneConversionAvailability[index] : silverConversionAvailability[index];
		}
		return result;
	}
	
	
	/// <summary>
	/// The not-enough-gold text wins when the gold balance is short of the cost. Otherwise the
	/// storage-full text is used.
	/// </summary>
	private void ShowConversionUnavailableFeedback(Currency currency, int index)
	{
		string feedbackText = _feedbackStorageFull;
		int goldCost = currency == Currency.Stone ? goldCostForStoneConversion[index] : goldCostForSilverConversion[index];
		if (CacheTeamInfo.GetBankBalance(Currency.Gold) < goldCost)
		{
			feedbackText = _feedbackNotEnoughGold;
		}
		
		if(Time.time > _lastFeedbackTime) {
			// prevent multiple labels
			_lastFeedbackTime = Time.time + 1.0f;
			
			Vector3 buttonPosition = currency == Currency.Stone ? exchangeStoneContents[index]._costButton.transform.position : exchangeSilverContents[index]._costButton.transform.position;
			// Vector3.back moves the label one unit along negative z from the button.
			ShowFeedback(feedbackText, buttonPosition + Vector3.back);
		}
	}
	
	/// <summary>
	/// Replaces all six conversion arrays on every call.
	/// </summary>
	private void SetupConversionRates()
	{
		SetupConversionRatesForCurrency(Currency.Silver, out goldCostForSilverConversion, out silverEarningForSilverConversion, out silverConversionAvailability);
		SetupConversionRatesForCurrency(Currency.Stone, out goldCostForStoneConversion, out stoneEarningForStoneConversion, out stoneConversionAvailability);
	}
	
	private void SetupConversionRatesForCurrency(Currency currency, out int[] goldCost, out int[] earning, out bool[] available)
	{
		// The {1,1,1} start values are all overwritten below.
		goldCost = new int[3] {1, 1, 1};
		earning = new int[3];
		available = new bool[3];
		
		int ratio = CacheHomeCastle.GetExchangeRatios().GetRatioForCurrency(currency);
		int limit = CacheTeamInfo.GetBankLimit(currency);
		int balance = CacheTeamInfo.GetBankBalance(currency);
		
		// Option 0 buys about 10% of the storage limit. With limit 1000 and ratio 10, it costs
		// ceil(100/10)=10 gold for min(100,1000)=100, and it is available when a balance of 300
		// plus 100 stays within 1000.
		goldCost[0] = Mathf.Max(1, Mathf.CeilToInt(limit * 0.1f / ratio)); // Minimum conversion of 1 gold
		earning[0] = Mathf.Min(goldCost[0] * ratio, limit);
		available[0] = balance + earning[0] <= limit;
		
		// Option 1 does the same at 50%: with the same numbers, it costs 50 gold for 500.
		goldCost[1] = Mathf.Max(1, Mathf.CeilToInt(limit * 0.5f / ratio)); // Minimum conversion of 1 gold
		earning[1] = Mathf.Min(goldCost[1] * ratio, limit);
		available[1] = balance + earning[1] <= limit;
		
		// Option 2 fills what is left. A balance of 300 leaves 700, which costs ceil(700/10)=70
		// gold for 700. A full storage instead prices a whole limit (100 gold for 1000), and
		// available[2] is false.
		int remaining = Mathf.Max(0, limit - balance);
		if (remaining == 0)
		{
			goldCost[2] = Mathf.Max(0, Mathf.CeilToInt((float)limit / ratio));
			earning[2] = limit;
		}
		else
		{
			goldCost[2] = Mathf.Max(1, Mathf.CeilToInt((float)remaining / ratio)); // Minimum conversion of 1 gold
			earning[2] = remaining;
		}
		available[2] = balance < limit;
	}
}
