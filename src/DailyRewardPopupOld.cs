/*
 * Runs a reward popup that hands its button clicks and per-frame updates to a swappable
 * DailyRewardState object, so the current state decides what Use, Buy and Update do. Init wires
 * the buttons, prices the treasure in gold, enters the free-chest state and plays the in
 * animation. Close plays the out animation, and that animation's finished event marks the popup
 * done and destroys it. WaitForCompletion lets a caller's coroutine wait for that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardPopupOld : MonoBehaviour
{
    /// <summary>
    /// Set only when the out animation finishes, just before the object is destroyed;
    /// WaitForCompletion polls it.
    /// </summary>
    private bool _isFinished;
    public CardBoard Cardboard { get; set; }
    public InOutAnimation _inOutAnimation;
    public UIButton _useButton;
    public UIButton _buyButton;
    public UIButton _closeButton;

    public SpriteText _dailyRewardTitleLabel;
    public SpriteText _treasureTitleLabel;
    public SpriteText _textLabel;

    public CardBoard _cardboardPrefab;

    public string _dailyRewardText = " Get one of these powerful itens:";
    public string _treasureText = " Get one of these powerful itens:";

    public GameObject _panel;
    public GameObject _rewardList;
    public GameObject _inventoryFullAlert;
    public GameObject _blackFrame;
    public GameObject _gameAssistant;

    public CurrencyField _buyPriceField;
    private DailyRewardState _state;

    public int TreasurePriceInGold { get; private set; }

    public LootBag Reward { get; set; }

    public void Init() {
        // Buttons call back by method name, so these strings must match the handler names below,
        // including the private ones.
        _useButton.scriptWithMethodToInvoke = this;
        _useButton.methodToInvoke = "OnUseButton";
        _buyButton.scriptWithMethodToInvoke = this;
        _buyButton.methodToInvoke = "OnBuyButton";
        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnCloseButton";

        TreasurePriceInGold = TBTable.Info.Bazaar.GetPriceInGold(BazaarAsset.Treasure);

        _buyPriceField.SetupForCurrency(Currency.Gold, TreasurePriceInGold);
        Reward = null;

        // Update forwards to _state, which is first assigned here, so Init must run before the
        // popup's first Update.
        _state = new FreeDailyChestState();
        _state.OnEnter(this);

        _inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
        _inOutAnimation.PlayInAnimation(0f);
    }

    public void OnBuyButton() {
        _state.OnBuyButton(this);
    }

    public IEnumerator WaitForCompletion() {
        // Yields once before checking, so even an already finished popup costs the caller at least
        // one frame.
        yield return null;
        while (!_isFinished) {
            yield return null;
        }
    }

    private void Awake() {
        PopupManager.Instance.RegisterPopup(this, true, true);

        if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Low) {
            _blackFrame.renderer.enabled = false;
        }
    }

    private void OnDestroy() {
        PopupManager.UnregisterPopup(this);
    }

    private void Update() {
        _state.Update(this);
    }

    private void OnUseButton() {
        _state.OnUseButton(this);
    }

    private void OnCloseButton() {
        _inOutAnimation.PlayOutAnimation(0f);
    }

    private void OnOutAnimationFinished() {
        // Unsubscribes before destroying so the animation keeps no handler pointing at the
        // destroyed popup.
        _inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
        _isFinished = true;
        Destroy(gameObject);
    }

    public void ChangeState(DailyRewardState newState) {
        // A null state is ignored; otherwise the old state's OnExit runs before the new state's
        // OnEnter.
        if (newState != null) {
            _state.OnExit(this);
            _state = newState;
            _state.OnEnter(this);
        }
    }
}
/// <summary>
/// Base for the popup's states: only OnEnter must be implemented, and the other hooks do nothing
/// unless overridden.
/// </summary>
public abstract class DailyRewardState {
    public abstract void OnEnter(DailyRewardPopupOld owner);

    public virtual void OnExit(DailyRewardPopupOld owner) {
    }

	public virtual void Update(DailyRewardPopupOld owner) {
    }

	public virtual void OnUseButton(DailyRewardPopupOld owner) {
    }

    public virtual void OnBuyButton(DailyRewardPopupOld owner) {

    }

    /// <summary>
    /// Requires a ChestItemsPreview component on the popup's own GameObject, and passes it the
    /// bazaar type and 0.75f.
    /// </summary>
    protected void InitializeIconsPreview(DailyRewardPopupOld owner, BazaarAsset bazaarType) {
        ChestItemsPreview preview = owner.gameObject.GetComponent<ChestItemsPreview>();
        preview.Init(bazaarType, 0.75f);
    }
}
