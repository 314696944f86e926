/*
 * Offers a treasure chest after the daily reward: the player can open one already owned, or else
 * buy one for gold. A purchase stores the returned chest id and then runs the same open request. A
 * successful open passes the loot to the card board state, and a full inventory switches to the
 * full-inventory state. Both requests run as coroutines on the owner popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class OfferChestState : DailyRewardState
{
    /// <summary>
    /// Filled only by a successful purchase in BuyCoroutine; when an already owned chest is opened,
    /// it stays null for this state instance.
    /// </summary>
    private string _chestId;

    public override void OnEnter(DailyRewardPopupOld owner)
    {
        Hierarchy.EnsureGameObjectActivity(owner._gameAssistant, true);
        Hierarchy.EnsureGameObjectActivity(owner._panel, true);
        Hierarchy.EnsureGameObjectActivity(owner._rewardList, true);

        if (CacheBazaar.IsChestOwned(BazaarAsset.Treasure))
        {
            Hierarchy.EnsureGameObjectActivity(owner._useButton, true);
            Hierarchy.EnsureGameObjectActivity(owner._buyButton, false);
        }
        else
        {
            Hierarchy.EnsureGameObjectActivity(owner._useButton, false);
            Hierarchy.EnsureGameObjectActivity(owner._buyButton, true);
        }

        Hierarchy.EnsureGameObjectActivity(owner._inventoryFullAlert, false);
        Hierarchy.EnsureGameObjectActivity(owner._closeButton, true);
        Hierarchy.EnsureGameObjectActivity(owner._dailyRewardTitleLabel, false);
        owner._textLabel.Text = owner._treasureText;

        InitializeIconsPreview(owner, BazaarAsset.Treasure);
    }

    public override void OnUseButton(DailyRewardPopupOld owner)
    {
        owner.StartCoroutine(Use(owner));
    }

    public override void OnBuyButton(DailyRewardPopupOld owner)
    {
        owner.StartCoroutine(BuyCoroutine(owner));
    }

    public override void OnExit(DailyRewardPopupOld owner)
    {
        ChestItemsPreview chestItemsPreview = owner.gameObject.GetComponent<ChestItemsPreview>();
        chestItemsPreview._iconListLoop.DestroyItems();
    }

    private IEnumerator Use(DailyRewardPopupOld owner)
    {
        // Blocks buying while the open request is pending; both buttons are enabled again whatever
        // the result.
        owner._buyButton.controlIsEnabled = false;

        UseLotteryRequest request = new UseLotteryRequest(_chestId, BazaarAsset.Treasure);
        RequestQueue.Instance.Add(request);
        yield return owner.StartCoroutine(request.WaitForCompletion());

        owner._buyButton.controlIsEnabled = true;
        owner._closeButton.controlIsEnabled = true;

        // On any failure other than a full inventory, the state stays as it is and the buttons are
        // usable again.
        if (request.WasSuccessful())
        {
            owner.Reward = request.Loot;
            owner.ChangeState(new CardboardState());
        }
        else if (request.InventoryFull)
        {
            owner.ChangeState(new InventoryFullState());
        }
    }

    private IEnumerator BuyCoroutine(DailyRewardPopupOld owner)
    {
        Price price = new Price(Currency.Gold, owner.TreasurePriceInGold);
        CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(price);
        // A non-null amount means gold is short. The popup gets the owner's buy handler as its
        // callback, and this coroutine stops without disabling any buttons.
        if (missing != null)
        {
            NotEnoughResourcesPopup popup = UnityEngine.Object.Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            popup.Init(missing, owner.OnBuyButton, AnalyticsLogger.GoldSpentEvents.Treasure);
            yield break;
        }

        // From here on both buttons stay disabled until Use enables them again after a successful
        // purchase.
        owner._closeButton.controlIsEnabled = false;
        owner._buyButton.controlIsEnabled = false;

        PrefabBank.Instance.ShowPurchaseFeedback(owner._buyButton.transform.position);

        BuyChestRequest request = new BuyChestRequest(BazaarAsset.Treasure, new Price(Currency.Gold, owner.TreasurePriceInGold), false);
        RequestQueue.Instance.Add(request);
        yield return owner.StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            _chestId = request.ChestId;
            // Opens the newly bought chest at once with its id and waits for that to finish.
            yield return owner.StartCoroutine(Use(owner));
        }
    }
}
