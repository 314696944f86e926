/*
 * Popup shown when the player lacks a currency. Init works out the gold needed for the missing
 * amount. For non-gold currencies it shows a convert button, and for gold it shows a shop button.
 * It also warns about the warehouse when the purchase would exceed the bank limit, and shows the
 * matching resource icon. Converting sends an exchange request through the request queue inside a
 * coroutine, blocking re-entry and disabling buttons while it waits; on success it invokes the
 * callback and destroys the popup. When gold is short, it opens a new instance of itself for the
 * gold shortfall and closes.
 */
using System;
using System.Collections;
using UnityEngine;

public class NotEnoughResourcesPopup : MonoBehaviour
{
    /// <summary>
    /// Callback run after a successful exchange. Init assigns it directly, replacing any earlier
    /// subscribers.
    /// </summary>
    public event Action EnableToBuy;

    public SpriteText titleLabel;
    public SpriteText currentTextLabel;
    public UpgradeButton buyButton;
	public UpgradeButton _normalButton;
    public UIButton closeButton;
    public GameObject iconContainer;
    public LootContainerBank iconBank;
    public InOutAnimation inOutAnimation;
    public Transform descriptionAnchor;
    public float currentTextWarehouseOffset;
    public float iconWarehouseOffset;

    private int goldCount;
    private CurrencyAmount currencyAmount;
    /// <summary>
    /// True while an exchange request is in flight; Convert returns early while it is set.
    /// </summary>
    private bool processing;
    /// <summary>
    /// Analytics item passed to the gold-shop logs and to any follow-up gold popup.
    /// </summary>
    private AnalyticsLogger.GoldSpentEvents _itemToBuyInGold = AnalyticsLogger.GoldSpentEvents.Invalid;

    private void Awake()
    {
        PopupManager.Instance.RegisterPopup(this, false, true);
    }

    private void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }

    /// <summary>
    /// Delegates to the gold overload with GoldSpentEvents.Invalid as the item.
    /// </summary>
    public void Init(CurrencyAmount currencyAmount, Action callback, AnalyticsLogger.SilverSpentEvents itemToBuy)
    {
        Init(currencyAmount, callback, AnalyticsLogger.GoldSpentEvents.Invalid);
    }
    
    public void Init(CurrencyAmount currencyAmount, Action callback, AnalyticsLogger.GoldSpentEvents itemToBuy)
    {
        
        this.currencyAmount = currencyAmount;        
        EnableToBuy = callback;
        _itemToBuyInGold = itemToBuy;

        // Gold cost of the missing amount from the castle's exchange ratios; also used as the
        // convert price and the balance check in Convert.
        goldCount = CacheHomeCastle.GetExchangeRatios().GetCurrencyForGold(currencyAmount.currency, currencyAmount.amount);
		
        if (currencyAmount.currency != Currency.Gold)
        {
            // The button is given this component and the name Convert, just as the shop button
            // below is given GoToGoldSeller.
            buyButton.Init(new Price(Currency.Gold, goldCount), "CONVERT", "Convert", null, this);
			_normalButton.gameObject.SetActiveRecursively(false);
			AnalyticsManager.Instance.Logger.LogEnterPopupMoneyConvert();
        }
        else
        {
			buyButton.gameObject.SetActiveRecursively(false);
			_normalButton.Init("ENTER\nSHOP", "GoToGoldSeller" ,null , this );
			AnalyticsManager.Instance.Logger.LogEnterPopupShop();
        }			

        titleLabel.Text = ("Need more " + currencyAmount.currency.ToString()).ToUpper();
        // If the balance plus the missing amount exceeds the bank limit, the text and icon move to
        // the warehouse offsets and the convert button is hidden. E.g. limit 1000, balance 900,
        // missing 200: 1100 > 1000.
        if (CacheTeamInfo.GetBankLimit(currencyAmount.currency) < CacheTeamInfo.GetBankBalance(currencyAmount.currency) + currencyAmount.amount)
        {
            Hierarchy.LocalPositionY(currentTextLabel.transform, currentTextWarehouseOffset);
            Hierarchy.LocalPositionY(iconContainer.transform, iconWarehouseOffset);
            currentTextLabel.Text = "Upgrade or build a new floor of your Warehouse to increase " + currencyAmount.currency + " limit!";                  
            buyButton.gameObject.SetActiveRecursively(false);
        }
		else
		{
			currentTextLabel.Text = "Get the remaining " + currencyAmount.amount + " " + currencyAmount.currency + "?";
		}

        GameObject resourceIcon = null;
        // Currencies other than these three get no icon. Each icon is parented under the container
        // with reset locals and given its layer; only gold is scaled to 0.7.
        switch (currencyAmount.currency)
        {
            case Currency.Gold:
                resourceIcon = IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Gold, 0);
                Hierarchy.ParentToAndResetLocals(resourceIcon.transform, iconContainer.transform);
                resourceIcon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                resourceIcon.layer = iconContainer.layer;
                break;
            case Currency.Silver:
                resourceIcon = IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Silver, 0);
                Hierarchy.ParentToAndResetLocals(resourceIcon.transform, iconContainer.transform);
                resourceIcon.layer = iconContainer.layer;
                break;
            case Currency.Stone:
                resourceIcon = IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Stone, 0);
                Hierarchy.ParentToAndResetLocals(resourceIcon.transform, iconContainer.transform);
                resourceIcon.layer = iconContainer.layer;
                break;
        }
        
        InitButtons();

        inOutAnimation.PlayInAnimation(0f);
    }
    
    private void InitButtons()
    {
        closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "OnCancelClick";
    }

    private void OnCancelClick()
    {
        // Closing logs a conversion flow with amount 0 for non-gold popups and a shop flow for
        // gold ones.
        if (currencyAmount.currency != Currency.Gold)
        {
            AnalyticsManager.Instance.Logger.LogPopupMoneyConvert(currencyAmount.currency, AnalyticsLogger.FlowEvent.Close, 0);
        }
        else
        {
            AnalyticsManager.Instance.Logger.LogPopupEnterShop(_itemToBuyInGold, AnalyticsLogger.FlowEvent.Close);
        }   
        Close();
    }

    private void Convert()
    {
        if (processing)
        {
            return;
        }
            
        // Enough gold, including an exact match, starts the exchange. currencyCount is goldCount
        // times the ratio, e.g. 4 gold at ratio 25 gives 100.
        if (goldCount <= CacheTeamInfo.GetBankBalance(Currency.Gold))
        {
            int currencyCount = goldCount * CacheHomeCastle.GetExchangeRatios().GetRatioForCurrency(currencyAmount.currency);
            StartCoroutine(ExchangeGoldForCurrency(currencyAmount.currency, goldCount, currencyCount));
        }
        else
        {                                    
            // Replaces this popup with one for the gold shortfall, which takes the gold branch and
            // offers the shop; the original callback is not passed on.
            NotEnoughResourcesPopup notEnoughResourcesPopup = UnityEngine.Object.Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            notEnoughResourcesPopup.Init(new CurrencyAmount(Currency.Gold, goldCount), null, _itemToBuyInGold);
            Close();
        }            
    }
    
    private void GoToGoldSeller()
    {
        // Only gold popups leave the shop button active, and this guard matches that.
        if (currencyAmount.currency == Currency.Gold)
        {      
            AnalyticsManager.Instance.Logger.LogPopupEnterShop(_itemToBuyInGold, AnalyticsLogger.FlowEvent.Enter);
            (LevelManager.GetInstance().modeController as IngameModeHomeCastle).OnGotoGoldSeller(Currency.Dollar);
            Close();
        }
    }

    private IEnumerator ExchangeGoldForCurrency(Currency currency, int gold, int amount)
    {

        PrefabBank.Instance.ShowPurchaseFeedback(_normalButton.transform.position);
        
        // Set before yielding, so a second Convert press during the request is ignored; the
        // buttons are disabled for the same window.
        processing = true;
        buyButton._button.controlIsEnabled = false;
        closeButton.controlIsEnabled = false;
        ExchangeGoldForCurrencyRequest request = new ExchangeGoldForCurrencyRequest(currency, goldCount, amount);
        RequestQueue.Instance.Add(request);
        yield return StartCoroutine(request.WaitForCompletion());        
        // On failure the popup stays open and the lines below re-enable it for another try. On
        // success Close destroys the object, but the rest of this step still runs.
        if (request.WasSuccessful())
        {
            if (EnableToBuy != null)
            {
                EnableToBuy();
            }
            Close();
        }
        buyButton._button.controlIsEnabled = true;
        closeButton.controlIsEnabled = true;
        processing = false;
    }

    private void Close()
    {
        Destroy(gameObject);
    }

}
