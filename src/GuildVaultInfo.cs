/*
 * Guild vault panel. It shows the vault level and progress bar, plus a scroll list of vault gifts
 * laid out four per row that the player taps to claim. Refresh rebuilds _giftContainers from
 * CacheGuild.VaultGifts, and the pooled list pulls each row through OnFillContent. Claims and
 * bazaar reloads share the IsProcessingRequest flag, which also locks the list and shows the
 * activity indicator. When a claim takes the last gift while the bazaar cache is dirty, ClaimGift
 * hands off to CheckForBazaarGifts, which clears the flag itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildVaultInfo : MonoBehaviour
{
    public SpriteText _levelLabel;
    public GenericBar _barComponent;
    public UIPoolScrollList _scrollList;
    public UIButton _infoButton;
    public GameObject _noGiftsFeedback;
    public GameObject _emptyGuldVaultFeedback;
    public GameObject _giftContainerContent;
    public VisualEffect _grabGiftEffect;
    public VisualEffect _grabExpiredGiftEffect;
    public GameObject _activityIndicator;
    public GuildVaultPresentationPopup _guildVaultPresentationPrefab;
    public Transform _popupAnchor;
    public GameObject _giftIndicator;

    /// <summary>
    /// True while a claim or bazaar reload runs. GrabGift ignores taps while it is set.
    /// </summary>
    public bool IsProcessingRequest { get; protected set; }

    /// <summary>
    /// One entry per list row, holding up to four gifts. Its index matches the scroll list item
    /// index.
    /// </summary>
    private List<GuildVaultGiftDescription[]> _giftContainers;
    /// <summary>
    /// Gift count as of the last Refresh. ClaimGift reads it to tell whether the claimed gift was
    /// the last one.
    /// </summary>
    private int _currentGiftCount;
    /// <summary>
    /// Set after Show's first Refresh. OnDisable clears it when a request was cut off.
    /// </summary>
    private bool refreshed;

    private bool _init;

    void Awake()
    {
        // The handler is named by string, so it must match the OnInfoClick method name.
        _infoButton.scriptWithMethodToInvoke = this;
        _infoButton.methodToInvoke = "OnInfoClick";

        _giftContainers = new List<GuildVaultGiftDescription[]>();
        _scrollList.EventFillData = OnFillContent;
    }

    void OnDisable()
    {
        // Deactivation stops a running claim or reload; clear the busy state and rebuild on next Show.
        if (IsProcessingRequest)
        {
            IsProcessingRequest = false;
            _scrollList.controlIsEnabled = true;
            refreshed = false;
        }
    }

    public void Init(PlayerGuildDetailedInfo info)
    {
        var vaultCredits = info.vaultCredits;
        int vaultLevel = TBTable.Info.Guild.GetGuildVaultLevel(vaultCredits); ;
        _levelLabel.Text = vaultLevel.ToString();
        float percentage = TBTable.Info.Guild.GetGuildVaultLevelRatio(vaultCredits);
        // Clamping keeps the bar inside 0..1. A ratio of 1.3 fills it fully, and -0.2 empties it.
        _barComponent.SetPercentage(Mathf.Clamp01(percentage));
        // Hide checks this flag before it shows the gift indicator.
        _init = true;
    }

    private IEnumerator CheckForBazaarGifts()
    {
        IsProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        _scrollList.controlIsEnabled = false;

        // The list stays locked until the bazaar load finishes. Refresh runs only afterwards, so
        // the empty-vault check sees the reloaded chests.
        yield return StartCoroutine(CacheBazaar.ForceInitialLoad(this));

        _scrollList.controlIsEnabled = true;
        _activityIndicator.SetActiveRecursively(false);
        IsProcessingRequest = false;

        Refresh();
    }

    private void Refresh()
    {
        _scrollList.ClearList(true);
        _giftContainers.Clear();

        GuildVaultGiftDescription[] vaultGifts = CacheGuild.VaultGifts;
        if (vaultGifts == null || vaultGifts.Length == 0)
        {
            // The empty-vault message shows only when the bazaar has GuildVaultGiftChest chests.
            // Otherwise the plain no-gifts message shows, so exactly one of them is active.
            _emptyGuldVaultFeedback.SetActiveRecursively(CacheBazaar.GetChestsFromType(BazaarAsset.GuildVaultGiftChest) != null && CacheBazaar.GetChestsFromType(BazaarAsset.GuildVaultGiftChest).Count > 0);
            _noGiftsFeedback.SetActiveRecursively(!_emptyGuldVaultFeedback.active);
            return;
        }

        _noGiftsFeedback.SetActiveRecursively(false);
        _emptyGuldVaultFeedback.SetActiveRecursively(false);

        _currentGiftCount = vaultGifts.Length;

        // Rows of four. For example, 10 gifts give CeilToInt(2.5) = 3 rows holding 4, 4 and 2.
        int rowCount = Mathf.CeilToInt(vaultGifts.Length / 4f);
        int giftIndex = 0; // Absolute gift index
        for (int i = 0; i < rowCount; i++)
        {
            // Build line with 4 columns
            List<GuildVaultGiftDescription> giftContainer = new List<GuildVaultGiftDescription>();
            for (int j = 0; j < 4; j++)
            {
                if (giftIndex < vaultGifts.Length)
                {
                    giftContainer.Add(vaultGifts[giftIndex++]);
                }
                else
                {
                    break;
                }
            }

            _giftContainers.Add(giftContainer.ToArray());
        }

        _scrollList.Init(rowCount);
        _scrollList.RefreshListItems();
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
        _activityIndicator.SetActiveRecursively(false);
        _emptyGuldVaultFeedback.SetActiveRecursively(false);
        _noGiftsFeedback.SetActiveRecursively(false);
        _giftIndicator.SetActiveRecursively(false);
        // If a non-null but empty vault meets a dirty bazaar cache, the bazaar is reloaded first.
        // Otherwise the list is built once. Later shows only re-evaluate the empty-state messages
        // from the rows already built.
        if (CacheGuild.VaultGifts != null && CacheGuild.VaultGifts.Length == 0 && CacheBazaar.IsDirty)
        {
            StartCoroutine(CheckForBazaarGifts());
        }
        else if (!refreshed)
        {
            refreshed = true;
            Refresh();
        }
        else
        {
            _emptyGuldVaultFeedback.SetActiveRecursively((_giftContainers.Count == 0 && CacheBazaar.GetChestsFromType(BazaarAsset.GuildVaultGiftChest) != null && CacheBazaar.GetChestsFromType(BazaarAsset.GuildVaultGiftChest).Count > 0));
            _noGiftsFeedback.SetActiveRecursively(_giftContainers.Count == 0 && !_emptyGuldVaultFeedback.active);
        }
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
        // The indicator shows only after Init has run and CacheGuild reports gifts.
        _giftIndicator.SetActiveRecursively(_init && CacheGuild.HasGifts());
    }

    private void OnInfoClick()
    {
        StartCoroutine(ShowPresentationPopup());
    }

    private IEnumerator ShowPresentationPopup()
    {
        // Disabled until the popup is gone, so only one popup can be open at a time.
        _infoButton.controlIsEnabled = false;

        var popup = Instantiate(_guildVaultPresentationPrefab) as GuildVaultPresentationPopup;
        popup.transform.position = _popupAnchor.position;
        popup.Init();

        // The popup destroys itself after its closing animation. A destroyed Unity object compares
        // equal to null, which ends this wait.
        while (popup != null)
        {
            yield return null;
        }

        _infoButton.controlIsEnabled = true;
    }

    private void OnFillContent(IUIListObject itemObject, int itemIndex)
    {
        GiftContainerContent giftContainerContent = ((IUIObject)itemObject).gameObject.GetComponent<GiftContainerContent>();
        // Indexes past the built rows are skipped, leaving that item untouched.
        if (itemIndex < _giftContainers.Count)
        {
            giftContainerContent.Init(GrabGift, _giftContainers[itemIndex]);
        }
    }

    #region Actions

    private void GrabGift(GiftContent gift)
    {
        if (IsProcessingRequest)
        {
            return;
        }

        StartCoroutine(ClaimGift(gift));
    }

    private IEnumerator ClaimGift(GiftContent gift)
    {
        IsProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        _scrollList.controlIsEnabled = false;

        Coroutine<ClaimGuildVaultGiftRequest.FailureReason> failure = GuildManager.Instance.ClaimGuildVaultReward(gift.GiftInfo._id);
        yield return failure.coroutine;
        _activityIndicator.SetActiveRecursively(false);
        if (failure.Value == ClaimGuildVaultGiftRequest.FailureReason.NoFailure)
        {
            // Both success and expiry fade the gift out, with different effects. Other failures go
            // straight to the rebuild.
            yield return StartCoroutine(gift.FadeOutEffect(_grabGiftEffect));
        }
        else if (failure.Value == ClaimGuildVaultGiftRequest.FailureReason.GiftExpired)
        {
            yield return StartCoroutine(gift.FadeOutEffect(_grabExpiredGiftEffect));
        }

        // _currentGiftCount == 1 means the claimed gift was the last one. With a dirty bazaar
        // cache, the list is cleared and reloaded, and CheckForBazaarGifts unlocks the list and
        // clears the busy flag when it finishes.
        if (CacheBazaar.IsDirty && _currentGiftCount == 1)
        {
            _scrollList.ClearList(true);
            StartCoroutine(CheckForBazaarGifts());
        }
        else
        {
            Refresh();

            _scrollList.controlIsEnabled = true;
            IsProcessingRequest = false;
        }
    }

    #endregion
}
