/*
 * Runs the hire-builder popup for three BuilderContent cards. Init plays the in-animation, wires
 * the close button, subscribes to each card's hire event and initializes cards 0 to 2. A hire
 * press checks gold against the next builder price and either opens the not-enough-resources popup
 * or updates the cards and sends the hire request. Closing plays the out-animation, whose end
 * destroys the popup. The popup registers with PopupManager in Awake and unregisters in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BuilderPopup : MonoBehaviour
{
    public UIButton _closeButton;
    public SpriteText _priceLabel;
    [SerializeField]
    private BuilderContent[] _builderContent;

    private bool _blockInput;

    private bool _closingPopup;
    private InOutAnimation _inOutAnimation;

    public void Init()
    {
        _closingPopup = false;
        _blockInput = false;
        _inOutAnimation = GetComponent<InOutAnimation>();
        _inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
        _inOutAnimation.PlayInAnimation(0f);

        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnCloseButton";

        // The count is fixed at three, so the array needs at least three entries. The handler is
        // attached before Init so that card i reports back as i.
        for (int i = 0; i < 3; i++)
        {
            _builderContent[i].EventButtonHirePressed += OnHireButtonPressed;
            _builderContent[i].Init(i);
        }

        AnalyticsManager.Instance.Logger.LogOpenBuilderPopup();
    }

    private void Awake()
    {
        PopupManager.Instance.RegisterPopup(this, true, true);
    }

    void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }

    private void OnHireButtonPressed(int builderIndex)
    {
        if (_blockInput)
        {
            return;
        }

        // The price comes from the next builder price, not from the card that was pressed.
        Price price = new Price(Currency.Gold, CacheBuilders.GetNextBuilderPrice());
        CurrencyAmount missingPay = CacheTeamInfo.AmountMissingToPay(price);

        if (missingPay != null)
        {
            NotEnoughResourcesPopup popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            popup.Init(missingPay, (System.Action)null, AnalyticsLogger.GoldSpentEvents.HireBuilder);
        }
        else
        {
            // Cards update before the request is sent. The loop opens the hire offer on every
            // later card, not only the next one.
            _builderContent[builderIndex].SetBuilderHired();

            for (int i = builderIndex + 1; i < _builderContent.Length; i++)
            {
                _builderContent[i].EnableHireBuilder();
            }

            StartCoroutine(HireCoroutine(price));
        }
    }

    private IEnumerator HireCoroutine(Price price)
    {
        // Blocks presses while the request runs. On success, input reopens while fewer than three
        // builders are available, and at three the popup closes.
        _blockInput = true;

        HireNewBuilder request = new HireNewBuilder(price);
        RequestQueue.Instance.Add(request);
        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            if (CacheBuilders.GetAvailableBuildersCount() < 3)
            {
                _blockInput = false;
            }
            else
            {
                OnCloseButton();
            }
        }
    }

    private void OnCloseButton()
    {
        // Guards against playing the out-animation twice on repeated close presses.
        if (!_closingPopup)
        {
            _closingPopup = true;
            _inOutAnimation.PlayOutAnimation(0f);
        }
    }

    private void OnOutAnimationFinished()
    {
        Destroy(gameObject);
    }
}
