/*
 * Buys the selected bazaar chest for gold and, once the server accepts, opens it right away.
 * PerformAcquisition checks the input lock, queue state and affordability, sends a BuyChestRequest
 * through ExecuteBuyRequest while input is blocked, then hands the returned chest id to a
 * BazaarUseStrategy.
 */
using System;
using System.Collections;
using UnityEngine;

public class BazaarBuyStrategy : BazaarAcquisitionStrategy
{
    public BazaarBuyStrategy(MenuBazaarController controller, BazaarContentWrapper  contentSelected, bool ignoreQueue) : base(controller, contentSelected, ignoreQueue)
    {
    }

    /// <summary>
    /// Retry entry passed to the not-enough-gold popup; it forces the queue check to pass and runs
    /// the whole acquisition again.
    /// </summary>
    public void Buy()
    {
        _ignoreQueue = true;
        Execute();
    }

    protected override IEnumerator PerformAcquisition()
    {
        if (_controller.IsInputBlocked())
            yield break;

        // Unless told to skip it, a purchase starts only when no other server request is pending.
        if (_ignoreQueue == true || RequestQueue.Instance.IsEmpty())
        {
            if (_contentSelected != null)
            {
                Price price = new Price(Currency.Gold, _contentSelected.Cost);
                CurrencyAmount cca = CacheTeamInfo.AmountMissingToPay(price);
                // A non-null amount means gold is short; the popup receives Buy as its follow-up
                // action and nothing is sent.
                if (cca != null)
                {
                    NotEnoughResourcesPopup popup = UnityEngine.Object.Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
                    popup.Init(cca, Buy, AnalyticsManager.Instance.Logger.ConvertToGoldSpentType(_contentSelected.Type));
                    yield break;
                }

                _controller.BlockInput();
                _contentSelected.BuyButton.controlIsEnabled = false;
                PrefabBank.Instance.ShowPurchaseFeedback(_contentSelected.BuyButton.transform.position);
                BuyChestRequest request = new BuyChestRequest(_contentSelected.Type, price, true);
                yield return _controller.StartCoroutine(ExecuteBuyRequest(request));
                // Input must be unblocked before the use step starts, because BazaarUseStrategy
                // exits at once when input is blocked.
                _controller.UnblockInput();
                if (request.WasSuccessful())
                {
                    BazaarAcquisitionStrategy acquisition = new BazaarUseStrategy(_controller, _contentSelected, false, request.ChestId);
                    acquisition.Execute();
                }
                else
                {
                    _contentSelected.BuyButton.controlIsEnabled = true;
                }
            }
        }
    }

    private IEnumerator ExecuteBuyRequest(BuyChestRequest request)
    {
        RequestQueue.Instance.Add(request);
        yield return _controller.StartCoroutine(request.WaitForCompletion());
        if (request.WasSuccessful())
        {
            _contentSelected.OnSelect();
            _controller.MenuRefresh();
        }
        else if (request.OfferExpired)
        {
            _contentSelected.ExpireOffer();
        }
    }
}
