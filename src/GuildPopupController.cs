/*
 * Shows a guild's details in a popup, either for the player's own guild or for another guild being
 * visited. The public Init overloads load cached guild data, fetching details or waiting for the
 * cache in coroutines when needed. RefreshInfo copies that data into the labels and decides which
 * controls are enabled, and ChangeTab shows one sub-tab at a time. Server calls through
 * GuildManager run as coroutines that set _isProcessingRequest, and most input handlers return
 * early while IsProcessingRequest is true. On close, a leader's edits to description, status and
 * minimum honor are sent before the out animation plays, and the object is destroyed when that
 * animation finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class GuildPopupController : MonoBehaviour
{
    public SpriteText _guildNameLabel;
    public SpriteText _guildHonorLabel;
    public SpriteText _guildRankingLabel;
    public GuildCrest _guildCrestContainer;
    public UIButton _guildStatusButton;
    public UITextField _guildDescription;
    public SpriteText _editLabel;
    /// <summary>
    /// Indexed by the Tabs enum (GuildVault=0 through SeasonReport=4); RefreshInfo and ChangeTab
    /// cast Tabs to int, so the inspector order must match the enum.
    /// </summary>
    public UIButton[] _tabButtonList;
    public Transform _labelAnchor;

    public UIButton _closeButton;
    public UIButton _joinButton;
    public UIButton _leaveButton;

    public MembersTab _membersTab;
    public SearchList _searchTab;
    public PerksInfo _perksTab;
    public SeasonReportTab _seasonReportTab;
    public GuildVaultInfo _guildVaultTab;

    public LeaveGuildPopup _leaveGuildPopup;
    public MemberOptions _memberOptions;

    public GameObject _activityIndicator;

    public UITextField _requerimentTextField;

    public SpriteText _guildVaultLevel;
    public SpriteText _guildCountMembers;

    public InOutAnimation _inOutAnimation;

    /// <summary>
    /// Parallel to _guildStatusColors: both are indexed by _currentGuildStatusIndex, so the colors
    /// array must be at least as long.
    /// </summary>
    public GuildStatus[] _guildStatus;
    public Color[] _guildStatusColors;

    public UIButton _goToBazaarButton;

    public Transform _invitePopupAnchor;

    /// <summary>
    /// Holds the tab button under a press; a drag clears it, so only a press followed by a release
    /// without dragging switches tabs.
    /// </summary>
    private UIButton _buttonPressed;
    private bool _isProcessingRequest;
    private bool _isVisitor;
    private GuildDetailedInfo _info;
    private GuildStatus _currentGuildStatus = GuildStatus.Invalid;
    /// <summary>
    /// Holds the status the server is known to have, while _currentGuildStatus holds the one the
    /// leader cycled to; when they differ, OnClosePopup sends the change.
    /// </summary>
    private GuildStatus _lastGuildStatus = GuildStatus.Invalid;
    private bool _forceClose;
    private int _currentGuildStatusIndex;

    /// <summary>
    /// Holds the description as last loaded or sent; ChangedDescription compares the trimmed field
    /// text against it.
    /// </summary>
    private string _initialDescription = string.Empty;
    /// <summary>
    /// Remembers each player's invite outcome by id for this popup's lifetime, so recycled search
    /// rows show the right status and repeat taps make no server call.
    /// </summary>
    private Dictionary<string, SearchPlayerContent.InviteStatus> _playersInvites;

    private GuildMember _currentSelected;

    /// <summary>
    /// Matches any non-digit character; ValidationText removes every match.
    /// </summary>
    private Regex _regexObj = new Regex(@"[^\d]");

    /// <summary>
    /// Slot positions captured in Awake; ChangeTab reassigns them so the visible buttons fill the
    /// leading slots.
    /// </summary>
    private Vector3[] _tabButtonInitialPositions;

    private Tabs _currentTab;

    /// <summary>
    /// Static, so the last tab the player used in their own guild carries over to later popup
    /// instances; only non-visitor ChangeTab calls write it.
    /// </summary>
    private static Tabs _lastTab = Tabs.GuildVault;

    public enum Tabs
    {
        GuildVault,
        Members,
        Recruit,
        Perks,
        SeasonReport
    }

    /// <summary>
    /// Receives _playerChecked, which is true when the popup closed because a member's castle was
    /// focused.
    /// </summary>
    public Action<bool> EventClosePopup;

    private bool _playerChecked;

    void Awake()
    {
        PopupManager.Instance.RegisterPopup(this, false, false);

        _inOutAnimation.EventOutAnimationFinished += AnimationFinished;
        _inOutAnimation.SampleInAnimationStart();

        // Buttons call their handlers by method name, so renaming any of these handlers also means
        // updating these strings.
        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnClosePopup";

        _guildStatusButton.scriptWithMethodToInvoke = this;
        _guildStatusButton.methodToInvoke = "OnChangeStatus";

        _joinButton.scriptWithMethodToInvoke = this;
        _joinButton.methodToInvoke = "OnJoinGuild";

        _leaveButton.scriptWithMethodToInvoke = this;
        _leaveButton.methodToInvoke = "OnLeaveGuild";

        _goToBazaarButton.scriptWithMethodToInvoke = this;
        _goToBazaarButton.methodToInvoke = "OnGoToBazaar";

        // Placeholders until RefreshInfo runs; the vault level keeps "-" while vaultCredits is
        // negative.
        _guildStatusButton.Text = "-";
        _guildVaultLevel.Text = "-";
        _guildCountMembers.Text = "-/-";

        // Keeps the minimum-honor field to digits only, which ChangeMinlevel and
        // ExecuteChangeMinlevel rely on when they call int.Parse.
        _requerimentTextField.AddValidationDelegate(ValidationText);

        foreach (UIButton uiButton in _tabButtonList)
        {
            // Every tab button sends its input to OnCreateGuild, which does the tab switching.
            uiButton.AddInputDelegate(OnCreateGuild);
        }
        // Index 3 is the Perks tab button. RefreshInfo never turns it back on, so a request for
        // Perks falls back to Members in ChangeTab.
        _tabButtonList[3].gameObject.SetActiveRecursively(false);

        _tabButtonInitialPositions = new Vector3[_tabButtonList.Length];
        for (int i = 0; i < _tabButtonList.Length; i++)
        {
            _tabButtonInitialPositions[i] = _tabButtonList[i].transform.localPosition;
        }

        // Every invite outcome recorded in this dictionary lasts until the popup is destroyed.
        _playersInvites = new Dictionary<string, SearchPlayerContent.InviteStatus>();

        _leaveGuildPopup.EventConfirmationClicked = EventLeaveGuild;
        _memberOptions.EventClickOption = PlayerOptionClicked;
        // Removed again in OnDestroy.
        GuildManager.Instance.OnPlayerGuildChanged += PlayerGuildChanged;
    }

    void Start()
    {
    }

    /// <summary>
    /// Trims the text, then strips every non-digit; for example " 1a2 " becomes "12". The insertion
    /// point is left unchanged.
    /// </summary>
    private string ValidationText(UITextField field, string text, ref int insertionPoint)
    {
        string resultText = text.Trim();
        return _regexObj.Replace(resultText, string.Empty);
    }

    /// <summary>
    /// Closes the own-guild popup once the player is no longer in a guild, but only after the in
    /// animation has played. _forceClose makes OnClosePopup skip sending pending edits.
    /// </summary>
    private void PlayerGuildChanged()
    {
        if (!_isVisitor && !CacheGuild.IsInGuild() && _inOutAnimation.InPlayed)
        {
            _forceClose = true;
            OnClosePopup();
        }
    }

    /// <summary>
    /// Waits until no request is running, then reloads from the player's cached guild and shows the
    /// last tab again.
    /// </summary>
    private IEnumerator RefreshAfterProcessing()
    {
        while (IsProcessingRequest)
        {
            yield return null;
        }
        _info = CacheGuild.PlayerGuild;
        RefreshInfo();
        ChangeTab(_lastTab);
    }

    /// <summary>
    /// Polls every frame while versionControl is negative, which this class treats as the cache not
    /// being loaded yet, then runs Init again with the loaded data.
    /// </summary>
    private IEnumerator WaitForGuildInfo()
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        while (CacheGuild.PlayerGuild.versionControl < 0)
        {
            yield return null;
        }
        _activityIndicator.SetActiveRecursively(false);
        _isProcessingRequest = false;
        Init(CacheGuild.PlayerGuild, false);
    }

    /// <summary>
    /// Fetches details for a visited guild. The position from the summary info already shown is
    /// copied onto the fetched details before they replace it. Failure reasons other than
    /// GuildNotExist only hide the indicator.
    /// </summary>
    private IEnumerator GetOtherGuildInfo(string guildId)
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        var failure = GuildManager.Instance.GetDetailsGuild(guildId);
        yield return failure.coroutine;

        _activityIndicator.SetActiveRecursively(false);
        _isProcessingRequest = false;

        if (failure.Value == GetDetailsGuildRequest.FailureReason.NoFailure)
        {
            CacheGuild.GuildDetailsCache.position = this._info.position;
            Init(CacheGuild.GuildDetailsCache, true);
        }
        else if (failure.Value == GetDetailsGuildRequest.FailureReason.GuildNotExist)
        {
            // Places the label one unit below the indicator and shrinks it to 0.9 scale.
            ShowErrorFeedback("Guild does not exist!", _activityIndicator.transform.position + new Vector3(0, -1f), 0.9f);
            _forceClose = true;
            OnClosePopup();
        }
    }

    /// <summary>
    /// Entry point for visiting another guild. If the detail cache already holds this id, it is
    /// shown directly; otherwise the passed info is shown at once and GetOtherGuildInfo replaces it
    /// when the fetch completes.
    /// </summary>
    public void Init(GuildDetailedInfo info)
    {
        if (CacheGuildInternal.GuildDetailsCache == null || !CacheGuildInternal.GuildDetailsCache.id.Equals(info.id))
        {
            Init(info, true);
            StartCoroutine(GetOtherGuildInfo(info.id));
        }
        else
        {
            Init(CacheGuildInternal.GuildDetailsCache, true);
        }
        _inOutAnimation.PlayInAnimation(0f);
    }

    /// <summary>
    /// Entry point for the player's own guild. The cache is shown immediately, and WaitForGuildInfo
    /// runs Init again once versionControl is no longer negative.
    /// </summary>
    public void Init()
    {
        Init(CacheGuild.PlayerGuild, false);

        if (CacheGuild.PlayerGuild.versionControl < 0)
        {
            StartCoroutine(WaitForGuildInfo());
        }
        _inOutAnimation.PlayInAnimation(0f);
    }

    /// <summary>
    /// Visitors always start on Members; the player's own guild opens on _lastTab, and ChangeTab
    /// falls back to Members if that tab's button is hidden.
    /// </summary>
    private void Init(GuildDetailedInfo info, bool isVisitor)
    {
        _info = info;
        _isVisitor = isVisitor;
        RefreshInfo();
        _searchTab.Init(OnFillCardData, SearchRequest.SearchType.Name);
        _activityIndicator.SetActiveRecursively(false);
        ChangeTab((Tabs)(isVisitor ? Tabs.Members : _lastTab));
    }

    /// <summary>
    /// Editing is allowed only to the leader viewing their own guild. A negative vaultCredits or
    /// MinimumHonor leaves the previous text in place.
    /// </summary>
    private void RefreshInfo()
    {
        bool interactable = !_isVisitor && CacheGuild.IsLeader();

        _guildNameLabel.Text = _info.guildName;
        _guildHonorLabel.Text = _info.honorPoints.ToString();
        _guildRankingLabel.Text = _info.position.ToString();
        // With 12 members and a TotalMembers of 30 this shows "12/30".
        _guildCountMembers.Text = _info.MembersCount() + "/" + TBTable.Info.Guild.TotalMembers;

        if (_info.vaultCredits >= 0)
        {
            _guildVaultLevel.Text = TBTable.Info.Guild.GetGuildVaultLevel(_info.vaultCredits).ToString();
        }

        if (_info.MinimumHonor >= 0)
        {
            _requerimentTextField.Text = _info.MinimumHonor.ToString();
        }

        _guildCrestContainer.Setup(_info.crest);
        _editLabel.gameObject.SetActiveRecursively(interactable);
        _guildDescription.controlIsEnabled = interactable;
        _guildDescription.Text = (string.IsNullOrEmpty(_info.description) ? string.Empty : _info.description);
        _initialDescription = _guildDescription.Text;
        _membersTab.Init(OnPlayerChecked, _info);
        if (!_isVisitor)
        {
            // Vault and season report are set up only for the player's own guild, whose info is
            // expected to be a PlayerGuildDetailedInfo.
            _guildVaultTab.Init(_info as PlayerGuildDetailedInfo);
            _seasonReportTab.Init(OnPlayerChecked, _membersTab);
        }

        _lastGuildStatus = _info.guildStatus;
        _currentGuildStatus = _lastGuildStatus;
        // Positions the status cycle on the guild's current status so OnChangeStatus steps on from
        // there.
        _currentGuildStatusIndex = Array.IndexOf(_guildStatus, _currentGuildStatus);
        SetButtonStatus();

        // Join is visible only to a visitor who is in no guild. It is enabled when the guild is
        // open, not full and the player's honor meets the minimum; with MinimumHonor 500, a player
        // at 499 gets a disabled button.
        _joinButton.gameObject.SetActiveRecursively(_isVisitor && !CacheGuild.IsInGuild());
        _joinButton.controlIsEnabled = _info.guildStatus == GuildStatus.Open && _info.MembersCount() < TBTable.Info.Guild.TotalMembers && !(CachePVP.GetPlayerHonor() < _info.MinimumHonor);

        _leaveButton.gameObject.SetActiveRecursively(!_isVisitor);
        _requerimentTextField.controlIsEnabled = interactable;
        // These tab buttons must be switched before ChangeTab runs, because its fallback checks
        // whether the chosen button is active.
        _tabButtonList[(int)Tabs.Recruit].gameObject.SetActiveRecursively(!_isVisitor && CacheGuild.CanRecruit());
        _tabButtonList[(int)Tabs.SeasonReport].gameObject.SetActiveRecursively(!_isVisitor);
        _tabButtonList[(int)Tabs.GuildVault].gameObject.SetActiveRecursively(!_isVisitor);
    }

    /// <summary>
    /// Cycles to the next status and wraps around: with three statuses, index 2 goes to 0. The
    /// change stays local until OnClosePopup sends it.
    /// </summary>
    private void OnChangeStatus()
    {
        if (IsProcessingRequest)
        {
            return;
        }
        _currentGuildStatusIndex++;
        _currentGuildStatusIndex %= _guildStatus.Length;
        SetButtonStatus();
    }

    /// <summary>
    /// Shows the enum name in upper case, colored from the parallel colors array; only the leader
    /// of their own guild can press the button.
    /// </summary>
    private void SetButtonStatus()
    {
        _currentGuildStatus = _guildStatus[_currentGuildStatusIndex];
        _guildStatusButton.Text = _currentGuildStatus.ToString().ToUpper();
        _guildStatusButton.spriteText.SetColor(_guildStatusColors[_currentGuildStatusIndex]);
        _guildStatusButton.controlIsEnabled = !_isVisitor && CacheGuild.IsLeader();
    }

    private bool ChangedStatus()
    {
        return (_lastGuildStatus != _currentGuildStatus);
    }

    /// <summary>
    /// Once the request coroutine finishes, the current status counts as the saved one.
    /// </summary>
    private IEnumerator ExecuteChangeStatus()
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        var failure = GuildManager.Instance.ChangeGuildStatus(_currentGuildStatus);
        yield return failure.coroutine;
        _lastGuildStatus = _currentGuildStatus;
    }

    /// <summary>
    /// Also true while the search or vault tab has a request of its own in progress.
    /// </summary>
    public bool IsProcessingRequest
    {
        get { return _isProcessingRequest || _searchTab.IsProcessingRequest || _guildVaultTab.IsProcessingRequest; }
    }

    /// <summary>
    /// Ignored while the in animation is still playing. For the player's own loaded guild, a
    /// running request aborts the close. Otherwise each changed field starts its own coroutine
    /// before the out animation begins. EventClosePopup fires right away, not when the animation
    /// ends.
    /// </summary>
    public void OnClosePopup()
    {
        if (_inOutAnimation.IsPlayingAnimation() && !_inOutAnimation.InPlayed)
        {
            return;
        }
        if (!_forceClose && !_isVisitor && CacheGuild.PlayerGuild.versionControl >= 0)
        {
            if (IsProcessingRequest)
            {
                return;
            }
            if (ChangedDescription())
            {
                StartCoroutine(ExecuteChangeDescription());
            }
            if (ChangedStatus())
            {
                StartCoroutine(ExecuteChangeStatus());
            }
            if (ChangeMinlevel())
            {
                StartCoroutine(ExecuteChangeMinlevel());
            }
        }
        _inOutAnimation.PlayOutAnimation(0f);
        if(EventClosePopup != null)
        {
            EventClosePopup(_playerChecked);
        }
    }

    /// <summary>
    /// Called when the out animation finishes; destroying the object leads to OnDestroy's cleanup.
    /// </summary>
    private void AnimationFinished()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Guarded so teardown does not fail when the manager instance is null.
        if (GuildManager.Instance != null)
        {
           GuildManager.Instance.OnPlayerGuildChanged -= PlayerGuildChanged;
        }
        PopupManager.UnregisterPopup(this);
    }

    /// <summary>
    /// A tab switches when a press on a button is followed by a release, tap or release-off with no
    /// drag in between. The button is found by identity in _tabButtonList, so its index is the Tabs
    /// value.
    /// </summary>
    private void OnCreateGuild(ref POINTER_INFO info)
    {
        if (IsProcessingRequest) { return; }

        if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _buttonPressed = info.targetObj as UIButton;
        }
        else if (info.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            _buttonPressed = null;
        }
        else if (info.evt == POINTER_INFO.INPUT_EVENT.RELEASE || info.evt == POINTER_INFO.INPUT_EVENT.TAP || info.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            if (_buttonPressed != null)
            {
                for (int i = 0; i < _tabButtonList.Length; i++)
                {
                    if (_tabButtonList[i] == _buttonPressed)
                    {
                        ChangeTab((Tabs)i);
                        break;
                    }
                }
            }
            _buttonPressed = null;
        }
    }

    /// <summary>
    /// Falls back to Members when the requested tab's button is inactive.
    /// </summary>
    private void ChangeTab(Tabs tab)
    {
        _currentTab = tab;
        if (!_tabButtonList[(int)_currentTab].gameObject.active)
        {
            _currentTab = Tabs.Members;
        }
        // Counts active buttons so the visible ones are packed forward. With GuildVault hidden,
        // Members takes slot 0, and each hidden button after it gets the next free slot, which
        // stays unused.
        int index = 0;
        for (int i = 0; i < _tabButtonList.Length; i++)
        {
            // The selected tab's button is disabled and is the only one showing its label, which
            // is aligned horizontally with _labelAnchor.
            _tabButtonList[i].controlIsEnabled = !(i == (int)_currentTab);
            _tabButtonList[i].transform.localPosition = _tabButtonInitialPositions[index];
            _tabButtonList[i].spriteText.gameObject.SetActiveRecursively(!_tabButtonList[i].controlIsEnabled);
            _tabButtonList[i].spriteText.transform.position = new Vector3(_labelAnchor.transform.position.x, _tabButtonList[i].spriteText.transform.position.y, _tabButtonList[i].spriteText.transform.position.z);
            if (_tabButtonList[i].gameObject.active)
            {
                index++;
            }
        }

        // Every tab, the leave confirmation and the member options are hidden and the selection is
        // cleared before the chosen tab is shown.
        _membersTab.Hide();
        _searchTab.Hide();
        _perksTab.Hide();
        _guildVaultTab.Hide();
        _seasonReportTab.Hide();
        _leaveGuildPopup.gameObject.SetActiveRecursively(false);
        _memberOptions.HideImmediately();
        _currentSelected = null;

        switch (_currentTab)
        {
            case Tabs.Members:
                _membersTab.Show();
                break;
            case Tabs.Recruit:
                _searchTab.Show();
                break;
            case Tabs.Perks:
                _perksTab.Show();
                break;
            case Tabs.SeasonReport:
                _seasonReportTab.Show();
                break;
            case Tabs.GuildVault:
                _guildVaultTab.Show();
                break;
        }

        if (!_isVisitor)
        {
            _lastTab = _currentTab;
        }
    }

    /// <summary>
    /// Option 0 focuses the member's castle, which also closes the popup. Options 1 and 2 both
    /// promote or demote, and CanPromote decides which. Option 3 kicks the member. Each coroutine
    /// reads _currentSelected before its first yield, and StartCoroutine runs that part right away,
    /// so clearing the selection below is fine.
    /// </summary>
    private void PlayerOptionClicked(int index)
    {
        if (IsProcessingRequest || _memberOptions.IsAnimating)
        {
            return;
        }

        switch (index)
        {
            case 0:
                CheckPlayerCastle(_currentSelected.playerId, _currentSelected.x, _currentSelected.y);
                break;
            case 1:
            case 2:
                StartCoroutine(PromoteOrDemoteMember(CanPromote()));
                break;
            case 3:
                StartCoroutine(KickMember());
                break;
        }
        _memberOptions.Hide();
        _currentSelected = null;
    }

    private bool CanPromote()
    {
        // Only a member ranked below both the player and Guardian can be promoted; otherwise the
        // same action demotes.
        return CacheGuild.HasPrivilegies() && CacheGuild.PlayerRoleInGuild > _currentSelected.Role && _currentSelected.Role < GuildMemberRole.Guardian;
    }

    /// <summary>
    /// Checks the guardian cap locally first: with maxGuardians 3 and three guardians already, it
    /// shows the error without a request. On success the header and current tab are rebuilt; other
    /// failure reasons show nothing.
    /// </summary>
    private IEnumerator PromoteOrDemoteMember(bool promote)
    {
        if (promote && CacheGuild.PlayerRoleInGuild > _currentSelected.Role && _info.guardians.Length >= TBTable.Info.Guild.Constants.maxGuardians)
        {
            ShowErrorFeedback("Maximum number of Guardians reached!", _activityIndicator.transform.position);
            yield break;
        }

        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        var failure = GuildManager.Instance.PromoteOrDemotePlayer(_currentSelected.playerId, promote);
        yield return failure.coroutine;

        _activityIndicator.SetActiveRecursively(false);
        _isProcessingRequest = false;

        if (failure.Value == PromoteMemberGuildRequest.FailureReason.NoFailure)
        {
            RefreshInfo();
            ChangeTab(_lastTab);
        }
        else if (failure.Value == PromoteMemberGuildRequest.FailureReason.MaxNumberOfGuardiansReached)
        {
            ShowErrorFeedback("Maximum number of Guardians reached!", _activityIndicator.transform.position);
        }
        else if (failure.Value == PromoteMemberGuildRequest.FailureReason.PlayerDoesNotHavePermission)
        {
            ShowErrorFeedback("You don't have permission!", _activityIndicator.transform.position);
        }
    }

    /// <summary>
    /// On success the header and tab are rebuilt so the kicked member disappears; only a permission
    /// failure shows feedback.
    /// </summary>
    private IEnumerator KickMember()
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        var failure = GuildManager.Instance.KickPlayerFromGuild(_currentSelected.playerId);
        yield return failure.coroutine;

        _activityIndicator.SetActiveRecursively(false);
        _isProcessingRequest = false;

        if (failure.Value == KickPlayerGuildRequest.FailureReason.NoFailure)
        {
            RefreshInfo();
            ChangeTab(_lastTab);
        }
        else if (failure.Value == KickPlayerGuildRequest.FailureReason.PlayerDoesNotHavePermission)
        {
            ShowErrorFeedback("You don't have permission!", _activityIndicator.transform.position);
        }
    }

    private void OnJoinGuild()
    {
        if (IsProcessingRequest)
        {
            return;
        }

        StartCoroutine(EnterGuild());
    }

    /// <summary>
    /// Only opens the confirmation; EventLeaveGuild starts LeaveGuild when the player confirms.
    /// </summary>
    private void OnLeaveGuild()
    {
        if (IsProcessingRequest)
        {
            return;
        }

        _leaveGuildPopup.gameObject.SetActiveRecursively(true);
    }

    private void EventLeaveGuild(bool confirmation)
    {
        _leaveGuildPopup.gameObject.SetActiveRecursively(false);
        if (confirmation)
        {
            StartCoroutine(LeaveGuild());
        }
    }

    /// <summary>
    /// The player's own entry is ignored. Members with privileges in their own guild who outrank
    /// the tapped member get the options menu, and tapping the same member again hides it. Everyone
    /// else focuses the member's castle, which closes the popup.
    /// </summary>
    private void OnPlayerChecked(GuildMember member, Vector3 position)
    {
        if (IsProcessingRequest || (member != null && PlayerId.CoreUserId == member.playerId))
        {
            return;
        }

        if (!_isVisitor && CacheGuild.HasPrivilegies() && CacheGuild.PlayerRoleInGuild > member.Role)
        {
            if (_currentSelected != null && _currentSelected.playerId == member.playerId)
            {
                _currentSelected = null;
                _memberOptions.Hide();
            }
            else
            {
                _currentSelected = member;
                _memberOptions.CanPromote(CanPromote());
                _memberOptions.transform.position = position;
                _memberOptions.Show();
            }
        }
        else
        {
            CheckPlayerCastle(member.playerId, member.x, member.y);
        }
    }

    /// <summary>
    /// Rows past the end of the search cache are left as they are; the invite status comes from
    /// _playersInvites and defaults to None.
    /// </summary>
    private void OnFillCardData(IUIListObject itemObject, int itemIndex)
    {
        SearchPlayerContent content = itemObject.gameObject.GetComponent<SearchPlayerContent>();
        if (itemIndex < CacheGuildInternal.PlayerSearchResultCache.Length)
        {
            var player = CacheGuildInternal.PlayerSearchResultCache[itemIndex];
            var invite = _playersInvites.ContainsKey(player.id) ? _playersInvites[player.id] : SearchPlayerContent.InviteStatus.None;
            content.Init(OnInvitePlayer, player, invite);
        }
    }

    private void OnInvitePlayer(SearchPlayerContent content)
    {
        if (IsProcessingRequest)
        {
            return;
        }

        // Refuses to send an invite when a privileged member cannot recruit any more.
        if (CacheGuild.HasPrivilegies() && !CacheGuild.CanRecruit())
        {
            ShowErrorFeedback("Guild max members reached!", _activityIndicator.transform.position);
            return;
        }

        // A player with a stored outcome has that outcome shown again without a server call.
        if (_playersInvites.ContainsKey(content.Player_Id))
        {
            content.PlayerInvited(_playersInvites[content.Player_Id]);
        }
        else
        {
            StartCoroutine(InvitePlayer(content));
        }
    }

    /// <summary>
    /// Uses the row's own activity indicator rather than the popup-wide one. An invite that was
    /// already sent counts as success. A permission error is not stored, so the invite can be
    /// retried; other failure reasons give no feedback.
    /// </summary>
    private IEnumerator InvitePlayer(SearchPlayerContent content)
    {
        _isProcessingRequest = true;
        content._activityIndicator.renderer.enabled = true;
        var failure = GuildManager.Instance.InviteToGuild(content.Player_Id);
        yield return failure.coroutine;
        string error = string.Empty;

        if (failure.Value == InviteToGuildRequest.FailureReason.NoFailure || failure.Value == InviteToGuildRequest.FailureReason.PlayerHasAlreadyBeenInvited)
        {
            if (!_playersInvites.ContainsKey(content.Player_Id))
            {
                _playersInvites.Add(content.Player_Id, SearchPlayerContent.InviteStatus.Invited);
            }
        }
        else if (failure.Value == InviteToGuildRequest.FailureReason.PlayerAlreadyInAGuild)
        {
            error = "Player already in a Guild!";
            if (!_playersInvites.ContainsKey(content.Player_Id))
            {
                _playersInvites.Add(content.Player_Id, SearchPlayerContent.InviteStatus.InAGuild);
            }
        }
        else if (failure.Value == InviteToGuildRequest.FailureReason.PlayerDoesNotHavePermission)
        {
            error = "You don't have permission to recruit!";
        }

        if (_playersInvites.ContainsKey(content.Player_Id))
        {
            content.PlayerInvited(_playersInvites[content.Player_Id]);
        }

        if (!string.IsNullOrEmpty(error))
        {
            ShowErrorFeedback(error, _activityIndicator.transform.position);
        }

        _isProcessingRequest = false;
        content._activityIndicator.renderer.enabled = false;
    }

    private IEnumerator EnterGuild()
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        // The joined guild is taken from the detail cache, so the visited info is placed there
        // first.
        CacheGuildInternal.GuildDetailsCache = _info;

        var failure = GuildManager.Instance.EnterGuildInDetailsCache();
        yield return failure.coroutine;

        _activityIndicator.SetActiveRecursively(false);
        _isProcessingRequest = false;

        if (failure.Value == EnterGuildRequest.FailureReason.NoFailure)
        {
            // After joining, the popup switches to own-guild mode in place. Clearing
            // EventClosePopup means the caller's close callback no longer fires, and ChangeTab now
            // records the tab as _lastTab.
            EventClosePopup = null;
            _isVisitor = false;
            _info = CacheGuild.PlayerGuild;
            RefreshInfo();
            ChangeTab(_currentTab);
        }
        else if (failure.Value == EnterGuildRequest.FailureReason.GuildNotExist)
        {
            ShowErrorFeedback("Guild does not exist!", _activityIndicator.transform.position);
        }
        else if (failure.Value == EnterGuildRequest.FailureReason.GuildIsAlreadyComplete)
        {
            ShowErrorFeedback("Guild is already complete!", _activityIndicator.transform.position);
        }
        else if (failure.Value == EnterGuildRequest.FailureReason.GuildIsNotOpen)
        {
            ShowErrorFeedback("Guild is not open to new members!", _activityIndicator.transform.position);
        }
        else if (failure.Value == EnterGuildRequest.FailureReason.NotEnoughHonor)
        {
            ShowErrorFeedback("You need more honor!", _activityIndicator.transform.position);
        }
    }

    private IEnumerator LeaveGuild()
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);

        var failure = GuildManager.Instance.WaiverGuild();
        yield return failure.coroutine;
        // The flag and the indicator are cleared on both outcomes, so the popup stays usable.
        // On success, PlayerGuildChanged may close the popup once membership ends.
        _activityIndicator.SetActiveRecursively(false);
        _isProcessingRequest = false;
    }

    /// <summary>
    /// Compares trimmed text, so added spaces alone do not count as a change. Only the leader of
    /// their own guild can produce a change.
    /// </summary>
    private bool ChangedDescription()
    {
        string newDesc = _guildDescription.Text.Trim();
        return (!_initialDescription.Equals(newDesc) && !_isVisitor && CacheGuild.IsLeader());
    }

    private IEnumerator ExecuteChangeDescription()
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        var failure = GuildManager.Instance.ChangeGuildDescription(_guildDescription.Text);
        yield return failure.coroutine;
        // The sent text becomes the baseline, so a second close does not send it again.
        _initialDescription = _guildDescription.Text;
    }

    /// <summary>
    /// An empty field or "-" means no change; otherwise the parsed value is compared, for example
    /// "250" against a MinimumHonor of 200 gives true.
    /// </summary>
    private bool ChangeMinlevel()
    {
        if (_requerimentTextField.Text.Length > 0 && !_requerimentTextField.Text.Equals("-"))
        {
            int realValue = int.Parse(_requerimentTextField.Text);
            if (realValue != _info.MinimumHonor)
            {
                return true;
            }
        }
        return false;
    }

    private IEnumerator ExecuteChangeMinlevel()
    {
        _isProcessingRequest = true;
        _activityIndicator.SetActiveRecursively(true);
        var failure = GuildManager.Instance.ChangeHonorToJoin(int.Parse(_requerimentTextField.Text));
        yield return failure.coroutine;
    }

    /// <summary>
    /// Opens a fresh popup for the player's own guild. Its signature matches EventClosePopup's
    /// Action&lt;bool&gt;, and the argument is ignored.
    /// </summary>
    private static void GoBackToGuildPopup(bool playerChecked)
    {
        GuildPopupController guildPopupController = Instantiate(MapPrefabBank.Instance.guildPopupController) as GuildPopupController;
        guildPopupController.Init();
    }

    /// <summary>
    /// Creates a red label that drifts upward, placed one unit along Vector3.back from the given
    /// position and scaled by scale.
    /// </summary>
    private void ShowErrorFeedback(string errorFeedback, Vector3 initialPosition, float scale = 1f)
    {
        FeedbackLabel label = FeedbackLabelUtil.CreateNewMapLabel(1f);
        label.Setup(Color.red, errorFeedback, null, initialPosition + Vector3.back, Vector3.up * 0.3f);
        label.gameObject.layer = 28;
        label.ShowAllText = true;
        label.transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Focuses the map on the member's castle, then closes the popup with _playerChecked set, so
    /// EventClosePopup reports true.
    /// </summary>
    private void CheckPlayerCastle(string playerId, int castleX, int castleY)
    {
        WorldMapHUD.Instance.OnFocusEnemyCastle(playerId, new IntVector2(castleX, castleY), null);
        _playerChecked = true;
        OnClosePopup();
    }

    private void OnGoToBazaar()
    {
        if (IsProcessingRequest)
        {
            return;
        }
        // Setting the flag makes the popup ignore further input once the move to the home castle's
        // Bazaar starts.
        _isProcessingRequest = true;
        MapController.Instance.EventGotoHomeCastle.Invoke(new HomeCastleStartPoint(BuildingType.Bazaar), BuildingType.Bazaar);
    }
}
