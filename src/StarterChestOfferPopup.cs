/*
 * Popup offering the starter chest for gold until an expiry measured from account creation. Init
 * binds the buttons, prices the chest from the bazaar table, starts the in-animation and fills the
 * chest preview. Update counts down, and ExpireOffer disables buying once the deadline passes.
 * Buying does not purchase here: it checks the gold, schedules the purchase with the bazaar, sends
 * the player to the bazaar building and closes the popup. WaitForCompletion lets a caller wait
 * until the out animation has destroyed it.
 */
using System.Collections;
using UnityEngine;

public class StarterChestOfferPopup : MonoBehaviour
{
    public InOutAnimation _inOutAnimation;

    public UIButton _buyButton;
    public UIButton _closeButton;

    public SpriteText _expirationLabel;
    
    public CurrencyField _buyPriceField;

    public GameObject _blackFrame;

    /// <summary>
    /// Set only when the out animation finishes; WaitForCompletion polls it.
    /// </summary>
    private bool _isFinished;

    /// <summary>
    /// A value of 0 stops the countdown, whether the table gives no expiry or the offer has already
    /// expired.
    /// </summary>
    private int _expirationSeconds;

    private int _starterChestPriceInGold;

    public void Init()
    {
        _buyButton.scriptWithMethodToInvoke = this;
        _buyButton.methodToInvoke = "OnBuyButton";

        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnCloseButton";

        _starterChestPriceInGold = TBTable.Info.Bazaar.GetPriceInGold(BazaarAsset.StarterChest);
        _buyPriceField.SetupForCurrency(Currency.Gold, _starterChestPriceInGold);

        _inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
        _inOutAnimation.PlayInAnimation();

        // Example: 48 hours gives 172800 seconds.
        _expirationSeconds = TBTable.Info.Constants.expirationStarterChestInHours * 3600;

        ChestItemsPreview chestPreview = GetComponent<ChestItemsPreview>();

        // A ChestItemsPreview must sit on the same object, because GetComponent is used without a
        // null check.
        chestPreview.Init(BazaarAsset.StarterChest, 0.75f);
    }

    private void Awake()
    {
        PopupManager.Instance.RegisterPopup(this);

        // On low graphics quality the black frame is not drawn.
        if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Low)
        {
            _blackFrame.renderer.enabled = false;
        }
    }

    void Update()
    {
        UpdateExpiration();
    }

    private void UpdateExpiration()
    {
        if (_expirationSeconds > 0)
        {
            int secondsSinceAccountCreation = CentralCache.info.SecondsSinceAccountCreation;

            if (secondsSinceAccountCreation < _expirationSeconds)
            {
                // Example: with a 172800 s limit and an account 172000 s old, the label shows 800
                // seconds left.
                _expirationLabel.Text = TimeUtil.SecondsToString(_expirationSeconds - secondsSinceAccountCreation);
            }
            else
            {
                // ExpireOffer zeroes _expirationSeconds, so this runs only once.
                ExpireOffer();
            }
        }
    }

    private void OnBuyButton()
    {
        Buy();
    }

    private void Buy()
    {
        StartCoroutine(BuyCoroutine());
    }

    private IEnumerator BuyCoroutine()
    {
        // Check if player has enough resources
        Price price = new Price(Currency.Gold, _starterChestPriceInGold);
        // A null result means the balance covers the price.
        CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(price);
        if (missing != null)
        {
            NotEnoughResourcesPopup popup = 
                Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            // Buy is passed as the callback, so the check runs again after the seller closes.
            popup.Init(missing, Buy, AnalyticsLogger.GoldSpentEvents.StarterChest);

            yield break;
        }

        // Disabled before leaving so a second press cannot schedule the purchase twice.
        _buyButton.controlIsEnabled = false;

        GotoBazaarAndBuy();
    }

    private void GotoBazaarAndBuy()
    {
        MenuBazaarController.ScheduleBuy(BazaarAsset.StarterChest);
        // Assumes the home castle mode is active; in another mode the cast gives null.
        IngameModeHomeCastle mode = LevelManager.GetInstance().modeController as IngameModeHomeCastle;
        mode.OnGotoHomeCastleBuilding(BuildingType.Bazaar);

        OnCloseButton();
    }

    public void ExpireOffer()
    {
        _expirationLabel.Text = "Expired";

        _buyButton.controlIsEnabled = false;

        _expirationSeconds = 0;
    }

    private void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }
    #region POPUP_METHODS
    private void OnCloseButton()
    {
        _inOutAnimation.PlayOutAnimation();
    }

    private void OnOutAnimationFinished()
    {
        _inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;

        _isFinished = true;

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Waits one frame first, then one frame at a time until the out animation has finished.
    /// </summary>
    public IEnumerator WaitForCompletion()
    {
        yield return null;
        while (!_isFinished)
        {
            yield return null;
        }
    }
    #endregion
}
