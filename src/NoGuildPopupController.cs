/*
 * Runs the popup shown to a player who has no guild, with a list of pending guild invites and two
 * tabs, one to create a guild and one to search for guilds. Awake wires the buttons, list
 * callbacks and GuildManager events and opens the search tab, and Init then registers the popup
 * and plays its in-animation. A shared busy state, made of this popup's own flag and the flags of
 * both tabs, blocks tab switching, guild checks and closing while a request runs. Closing plays
 * the out-animation and the object destroys itself when it ends. Opening a guild's details closes
 * this popup, and a static callback can later reopen it on the search tab with the last search
 * text restored.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NoGuildPopupController : MonoBehaviour
{
    public UIPoolScrollList _inviteList;
    public SpriteText _noInvitesLabel;

    public UIButton[] _tabButtonList;
    public UIButton _closeButton;

    public CreateGuildTab _createGuildTab;
    public SearchList     _searchTab;
    public GameObject     _activityIndicator;

    public InOutAnimation _inOutAnimation;

    UIButton _buttonPressed;
    bool _isProcessingRequest;

    /// <summary>
    /// Lets OnClosePopup close the popup even while a request is still marked as running.
    /// </summary>
    bool _forceQuit;

    /// <summary>
    /// Static so the search text outlives this popup's destruction. CheckGuild stores it and
    /// InitWithSearchTabSelected reads it back and clears it.
    /// </summary>
    static string _lastStringSearched = string.Empty;
    public void Init()
    {
        PopupManager.Instance.RegisterPopup(this);
        _inOutAnimation.PlayInAnimation();
    }

    /// <summary>
    /// Used when reopening after a guild detail popup. Cached search results are shown again only
    /// when a previous search word exists.
    /// </summary>
    public void InitWithSearchTabSelected()
    {
        Init();
        _searchTab.SetSearchWord(_lastStringSearched);
        ChangeTab(1);

        if(!string.IsNullOrEmpty(_lastStringSearched))
        {
            _searchTab.FillWithCachedContent(false);
        }

        _lastStringSearched = string.Empty;
    }

    void Awake()
    {
        _inviteList.EventFillData = OnFillCardData;

        _inOutAnimation.EventOutAnimationFinished += AnimationFinished;

        // The close button finds its handler by name, so renaming OnClosePopup breaks the button.
        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnClosePopup";

        foreach(UIButton tabButton in _tabButtonList)
        {
            tabButton.AddInputDelegate(OnCreateGuild);
        }

        _createGuildTab.Init(this);

        _searchTab.Init(OnSearchFillCardData, SearchRequest.SearchType.Guild);
        ChangeTab(1);

        RefreshInviteList();
        GuildManager.Instance.OnGuildInviteCountChanged += RefreshInviteList;
        GuildManager.Instance.OnPlayerGuildChanged      += PlayerGuildChanged;

        _activityIndicator.SetActiveRecursively(false);
    }

    void OnDestroy()
    {
        if (GuildManager.Instance != null)
        {
            GuildManager.Instance.OnGuildInviteCountChanged -= RefreshInviteList;
            GuildManager.Instance.OnPlayerGuildChanged      -= PlayerGuildChanged;
        }

        PopupManager.UnregisterPopup(this);
    }

    /// <summary>
    /// The invite list is cleared first, then sized to the invite count. A null or empty invite
    /// array leaves the list empty and shows the "no invites" label instead.
    /// </summary>
    void RefreshInviteList()
    {
        GuildBasicInfo[] invites = CacheGuild.Invites;

        _inviteList.ClearList(true);
        if(invites != null && invites.Length > 0)
        {
            _noInvitesLabel.gameObject.SetActiveRecursively(false);

            _inviteList.Init(invites.Length);

            _inviteList.RefreshListItems();
            _inviteList.controlIsEnabled = true;
        }
        else
        {
            _noInvitesLabel.gameObject.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Switches tabs only for a press followed by a release or tap with no drag in between. A drag
    /// clears the pressed button, so scrolling across a tab does not change it. The tab index is
    /// the button's position in _tabButtonList.
    /// </summary>
    void OnCreateGuild(ref POINTER_INFO info)
    {
        if(info.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _buttonPressed = info.targetObj as UIButton;
        }
        else if(info.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            _buttonPressed = null;
        }
        else if(info.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
                info.evt == POINTER_INFO.INPUT_EVENT.TAP ||
                info.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            if(_buttonPressed != null)
            {
                for(int i = 0; i < _tabButtonList.Length; ++i)
                {
                    if(_tabButtonList[i] == _buttonPressed)
                    {
                        ChangeTab(i);
                        break;
                    }
                }
            }

            _buttonPressed = null;
        }
    }

    /// <summary>
    /// Ignored while any request is busy. The chosen tab's button is disabled so it cannot be
    /// pressed again; with two buttons and index 1, button 0 is enabled and button 1 disabled. Only
    /// indices 0 (create) and 1 (search) show or hide a tab.
    /// </summary>
    void ChangeTab(int index)
    {
        if(IsProcessingRequest)
        {
            return;
        }

        for(int i = 0; i < _tabButtonList.Length; ++i)
        {
            _tabButtonList[i].controlIsEnabled = !(i == index);
        }

        switch(index)
        {
            case 0:
                _createGuildTab.Show();
                _searchTab.Hide();
                break;
            case 1:
                _createGuildTab.Hide();
                _searchTab.Show();
                break;
        }
    }

    public void ResponseInvite(string guildId, bool accept, InviteContent content)
    {
        StartCoroutine(ResponseInviteCoroutine(guildId, accept, content));
    }

    IEnumerator ResponseInviteCoroutine(string guildId, bool accept, InviteContent content)
    {
        _isProcessingRequest = true;

        _activityIndicator.SetActiveRecursively(true);

        Coroutine<ResponseInviteGuildRequest.FailureReason> failure = GuildManager.Instance.RespondToInvite(guildId, accept);
        yield return failure.coroutine;
        _activityIndicator.SetActiveRecursively(false);

        _isProcessingRequest = false;

        // On a successful accept the busy flag and the indicator are turned back on and stay on
        // until PlayerGuildChanged clears the flag. A successful decline only refreshes the
        // invites. Other failure reasons show no message.
        if(failure.Value == ResponseInviteGuildRequest.FailureReason.NoFailure)
        {
            if(accept)
            {
                _activityIndicator.SetActiveRecursively(true);
                _isProcessingRequest = true;
            }
            else
            {
                RefreshInviteList();
            }
        }
        else if(failure.Value == ResponseInviteGuildRequest.FailureReason.GuildNotExist)
        {
            ShowErrorFeedback("Guild does not exist!", new Vector3(0 , -1f, -10f), 1.5f);
        }
        else if(failure.Value == ResponseInviteGuildRequest.FailureReason.GuildIsAlreadyComplete)
        {
            ShowErrorFeedback("Guild is already complete!", new Vector3(0, -1f, -10f), 1.5f);
        }
    }

    /// <summary>
    /// Opens the guild popup for the player's new guild and force-closes this one, even while busy.
    /// </summary>
    void PlayerGuildChanged()
    {
        GuildPopupController guildPopupController = Instantiate(MapPrefabBank.Instance.guildPopupController) as GuildPopupController;
        guildPopupController.Init();
        _isProcessingRequest = false;

        _forceQuit = true;
        OnClosePopup();
    }

    public void OnClosePopup()
    {
        if(!_forceQuit && IsProcessingRequest)
        {
            return;
        }

        _inOutAnimation.PlayOutAnimation();
    }


    void AnimationFinished()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// True if the create tab, the search tab or this popup has a request running.
    /// </summary>
    public bool IsProcessingRequest
    {
        get
        {
            return _createGuildTab.IsProcessingRequest || _searchTab.IsProcessingRequest || _isProcessingRequest;
        }
    }

    void OnFillCardData(IUIListObject itemObject, int itemIndex)
    {
        GuildSearchInfo[] invites = CacheGuild.Invites;
        InviteContent content = itemObject.gameObject.GetComponent<InviteContent>();

        if(itemIndex < invites.Length)
        {
            GuildSearchInfo info = invites[itemIndex];
            content.Init(info, this);
        }
    }

    /// <summary>
    /// An empty search text means the list shows suggested guilds rather than search results.
    /// Passing true and 0 makes each row show honor points and leaves its position label blank.
    /// </summary>
    void OnSearchFillCardData(IUIListObject itemObject, int itemIndex)
    {
        SearchGuildContent content = itemObject.gameObject.GetComponent<SearchGuildContent>();

        GuildSearchInfo[] results = null;
        if(string.IsNullOrEmpty(_searchTab.LastText))
        {
            results = CacheGuildInternal.SuggestedGuildsResultCache;
        }
        else
        {
            results = CacheGuildInternal.GuildSearchResultCache;
        }
        if(itemIndex < results.Length)
        {
            content.Init(results[itemIndex], CheckGuild, true, 0);
        }
    }

    /// <summary>
    /// Marks the popup busy and force-closes it while the detail popup is open. Closing that popup
    /// calls GoBackToNoGuildPopup.
    /// </summary>
    void CheckGuild(GuildSearchInfo info)
    {
        if(IsProcessingRequest)
        {
            return;
        }

        _isProcessingRequest = true;
        _forceQuit = true;

        GuildPopupController popup = Instantiate(MapPrefabBank.Instance.guildPopupController) as GuildPopupController;
        GuildDetailedInfo detailedInfo = GuildDetailedInfo.CreateFromGuildBasic(info);
        detailedInfo.position = info.position;
        popup.Init(detailedInfo);
        popup.EventClosePopup = GoBackToNoGuildPopup;

        _lastStringSearched = _searchTab.LastText;

        OnClosePopup();
    }

    /// <summary>
    /// Static because this popup is already destroyed when it runs. It reopens only if the player
    /// still has no guild and playerChecked is false.
    /// </summary>
    static void GoBackToNoGuildPopup(bool playerChecked)
    {
        if(CacheGuild.PlayerGuild == null && !playerChecked)
        {
            NoGuildPopupController guildPopupController = Instantiate(MapPrefabBank.Instance.noGuildPopupController) as NoGuildPopupController;
            guildPopupController.InitWithSearchTabSelected();
        }
    }

    private void ShowErrorFeedback(string errorFeedback, Vector3 initialPosition, float scale = 1f)
    {
        FeedbackLabel label = FeedbackLabelUtil.CreateNewMapLabel();
        // The label starts one unit nearer the camera than initialPosition (Vector3.back) and
        // moves upward.
        label.Setup(Color.red, errorFeedback, null, initialPosition + Vector3.back, Vector3.up * 0.3f);
        label.gameObject.layer = 28;
        label.ShowAllText = true;
        label.transform.localScale = Vector3.one * scale;
    }
}
