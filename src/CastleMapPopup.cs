/*
 * Drives the popup shown when a castle is selected on the world map. Init fills in name, crest,
 * level, quest icon and badges. It then decides from guild, level, peace treaty and revenge state
 * whether the castle can be attacked, and wires the buttons for either the attack layout or the
 * blocked layout. Each frame, Update keeps the popup over the tile, tracks catapult reload, and
 * switches to the attack layout when the castle's treaty runs out. Bombard and invade go through a
 * yes/no confirmation while CachePeaceTreaties reports time left. OnDestroy raises
 * EventPopupClosed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CastleMapPopup : MonoBehaviour
{
    public QuestMapPopupIconBank iconBank;

    public Transform _questIcon;

    public SpriteText _invadeeLabel;
    public GuildCrest _invadeeGuildCrest;
    public SpriteText _questLevelLabel;
    public SpriteText _breakPeaceTreatyLabel;
    public SpriteText _bombardLabel;

    public PackedSprite _topBar;

    public UIButton _bombardButton;
    public UIButton _invadeButton;
    public UIButton _invadeButtonSprite;
    public UIButton _yesButton;
    public UIButton _noButton;
    public UIButton _closePopupButton;
    public UIButton _flyOverMenuButton;
    public UIButton _shareButton;
    public UIButton _guildInviteButton;
    public UIButton _bookmarkButton;

    public QuestData _questData;

    public Color _goodFeedbackColor = Color.blue;
    public Color _badFeedbackColor = Color.red;
    public float _feedbackSize = 0.6f;

    public SpriteText _textLabel;
    public PeaceTreatyLabel _peaceTreaty;

    public InOutAnimation _inOutAnimation;
    public InOutAnimation _flyOverInOutAnimation;

    public GameObject[] _rankingBadges;
    public GameObject _regionalBadge;
    public GameObject _missionIndicator;

    /// <summary>
    /// World position of the tile, which Update re-projects onto the GUI every frame.
    /// </summary>
    private Vector3 _positionToFollow;
    private UpperTileInfoCastle _info;
    private bool _initComplete = false;

    private MapController _mapController;

    // Set to know that the screen is in a half-activated state (already pressed Invade, but must confirm expire PT), so other buttons wont invoke anything
    private bool _openToInvasion = false;
    /// <summary>
    /// While true, UpdateBombardButtonState leaves the bombard button alone so the yes/no layout is
    /// not overwritten.
    /// </summary>
    private bool _isShowingConfimation = false;
    /// <summary>
    /// Tracks whether OnBombardClick is registered, so the delegate is added or removed only when
    /// the catapult state changes.
    /// </summary>
    private bool _bombardEnabled = false;

    /// <summary>
    /// BombardCastle or InvadeCastle, stored by ShowBreakPeaceTreatyConfirmation and run by the yes
    /// button.
    /// </summary>
    private Action _methodToCallAfterConfirmation;

    public Action<UpperTileInfoCastle> EventCastleTravelStarted;
    public Action EventPopupClosed;
    public Action EventBombardButton;

    public string _unableToAttackLowLevel;
    public string _unableToAttackHighLevel;
    public string _unableToAttackAlreadyRaided;
    public string _unableToAttackSameGuild;

    public string _catapultAvailable;
    public string _catapultUnavailable;

    bool _bookmarkOn = false;
    bool _bookmarkOpenRoutineRunning = false;

    /// <summary>
    /// Time.time of the last feedback label. ShowFeedback and ToogleBookmark allow a new one only
    /// after 1 second.
    /// </summary>
    float _feedbackLastShown = 0;

    /// <summary>
    /// Per-button drag flags: a press clears one, a drag sets it, and a set flag cancels the tap or
    /// release that follows.
    /// </summary>
    bool _confirmMoved = false;
    bool _cancelMoved = false;
    bool _bombardMoved = false;
    bool _invadeMoved = false;

    public void Init(MapController mapController, Vector3 tilePosition, UpperTileInfoCastle info)
    {
        // Both animations are sampled at their start pose before the in animation plays, so they
        // begin from a known state.
        _flyOverInOutAnimation.SampleInAnimationStart();
        _inOutAnimation.SampleInAnimationStart(); 
        _inOutAnimation.PlayInAnimation();

        _mapController = mapController;
        _info = info;
        _positionToFollow = tilePosition;

        _invadeeLabel.Text = info.Name;
        if (info.GuildCrest != null)
            _invadeeGuildCrest.Setup(info.GuildCrest);
        else
            _invadeeGuildCrest.gameObject.SetActiveRecursively(false);
        
        _questLevelLabel.Text = info.Level.ToString();

        QuestData.QuestTypeData questData = _questData.GetData(IngameMode.PVPCastle);

        GameObject icon = Instantiate(questData.Icon) as GameObject;
        icon.transform.parent = _questIcon;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one * 0.7f;

        // The share and bookmark buttons call methods by name string, so renaming SharePlayer or
        // ToogleBookmark breaks them.
        _shareButton.scriptWithMethodToInvoke = this;
        _shareButton.methodToInvoke = "SharePlayer";

        _flyOverMenuButton.AddInputDelegate(OnFlyOverButtonPress);

        SetupSpecialBadge(info);

        _topBar.Color = questData.Color;

        _openToInvasion = IsOpenToInvasion(info);

        if (_openToInvasion)
            InitOpenToInvasion();
        else
            InitClosedToInvasion();

        _isShowingConfimation = false;

        SetupBookmark();
        SetupGuildInvite();

        _bookmarkOpenRoutineRunning = false;

        _initComplete = true;

        MapController.Instance.SelectedQuestId = info.Id;
        // The HUD's bookmark action is routed to this popup while it is open.
        WorldMapHUD.Instance.EventToogleBookmark = ToogleBookmark;

        // Called directly so the popup is positioned and its state refreshed in the frame it is
        // created; this needs _initComplete to be set first.
        Update();
    }
  
    /// <summary>
    /// Never attackable when the castle is in the player's guild. Otherwise it needs no valid peace
    /// treaty and either TooLowLevel false or a non-empty RevengeId. For example, a too-low-level
    /// castle without a treaty is still open when WorldMapHUD holds a RevengeId.
    /// </summary>
    private bool IsOpenToInvasion(UpperTileInfoCastle info)
    {
        if (IsInPlayerGuild(info))
        {
            return false;
        }

        return (!info.HasValidPeaceTreaty() && !info.TooLowLevel) || (!info.HasValidPeaceTreaty() && !string.IsNullOrEmpty(WorldMapHUD.Instance.RevengeId));
    }

    private bool IsInPlayerGuild(UpperTileInfoCastle info)
    {
        return CacheGuild.IsInGuild() && CacheGuild.PlayerGuild.id == info.GuildId;
    }

    void SharePlayer()
    {
        ChatManager.Instance.ShowWithPlayerInfo(_info);
        Destroy(gameObject);
    }

    /// <summary>
    /// Drops the request if a label appeared less than 1 second ago. The label starts just in front
    /// of the anchor and drifts up.
    /// </summary>
    private void ShowFeedback(string text, Color color, Transform anchor)
    {
        float feedbackCooldown = 1.0f;
        if (Time.time - _feedbackLastShown > feedbackCooldown)
        {
            FeedbackLabel f = FeedbackLabelUtil.CreateNewMapLabel(_feedbackSize);
            f.Setup(color, text, null, anchor.position + Vector3.back, Vector3.up * 0.3f);
            f.gameObject.layer = LayerMask.NameToLayer("GUI");
            f.ShowAllText = true;

            _feedbackLastShown = Time.time;
        }
    }

    /// <summary>
    /// Invites are offered only when the player is in a guild, may recruit, and the castle has no
    /// guild id.
    /// </summary>
    void SetupGuildInvite()
    {
        if (CacheGuild.IsInGuild() &&
            CacheGuild.CanRecruit() &&
            string.IsNullOrEmpty(_info.GuildId))
        {
            _guildInviteButton.AddInputDelegate(OnGuildInviteButtonPress);
        }
        else
        {
            _guildInviteButton.controlIsEnabled = false;
        }
    }

    void SetupBookmark()
    {
        _bookmarkButton.scriptWithMethodToInvoke = this;
        _bookmarkButton.methodToInvoke = "ToogleBookmark";

        _bookmarkOn = CacheBookmarks.CheckBookmarkForUser(_info.id);

        SetupBookmarkUI();
    }

    /// <summary>
    /// Once the castle is bookmarked this button is disabled; the HUD's EventToogleBookmark still
    /// reaches ToogleBookmark.
    /// </summary>
    void SetupBookmarkUI()
    {
        if (_bookmarkOn)
        {
            _bookmarkButton.controlIsEnabled = false;
        }
        else
        {
            _bookmarkButton.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// When the list is at its limit, only adding is refused. The toggle repeats ShowFeedback's
    /// 1-second cooldown so the state never flips without its feedback; a second tap 0.5 s later is
    /// ignored. Adding opens the bookmark popup after a delay, while removing deletes the stored
    /// entry if it exists.
    /// </summary>
    void ToogleBookmark()
    {
        if (!_bookmarkOn && CacheBookmarks.CurrentBookmarkEntries() == CacheBookmarks.BookmarkEntriesLimit())
        {
            ShowFeedback("Bookmark Full!", _badFeedbackColor, _bookmarkButton.transform);
        }
        else
        {
            float feedbackCooldown = 1.0f;
            if (Time.time - _feedbackLastShown > feedbackCooldown)
            {
                _bookmarkOn = !_bookmarkOn;

                string feedbackString = _bookmarkOn ? "Added to Bookmark" : "Removed from Bookmark";
                Color feedbackColor = _bookmarkOn ? _goodFeedbackColor : _badFeedbackColor;
                ShowFeedback(feedbackString, feedbackColor, _bookmarkButton.transform);

                SetupBookmarkUI();

                if (_bookmarkOn)
                {
                    StartCoroutine(StartBookmarkPopup());
                }
                else if (CacheBookmarks.CheckBookmarkForUser(_info.Id))
                {
                    List<string> ids = new List<string>();
                    ids.Add(_info.Id);

                    CacheBookmarks.DeleteBookmarks(ids);
                }
            }
        }
    }

    /// <summary>
    /// If the popup is destroyed during the 0.8 s wait, OnDestroy sees _bookmarkOpenRoutineRunning
    /// and opens the bookmark popup at once.
    /// </summary>
    IEnumerator StartBookmarkPopup()
    {
        _bookmarkOpenRoutineRunning = true;

        yield return new WaitForSeconds(0.8f);

        _bookmarkOpenRoutineRunning = false;

        OpenBookmark();
    }

    void OpenBookmark()
    {
        BookmarksPopup.Instance.InitWithNewEntry(_info);
        Destroy(gameObject);
    }

    /// <summary>
    /// All badges start hidden, and a castle with a mission shows only the mission indicator.
    /// Otherwise the honor range index picks one ranking badge. Only an index outside the array,
    /// such as -1, falls back to the regional badge, and only for a regional champion.
    /// </summary>
    private void SetupSpecialBadge(UpperTileInfoCastle info)
    {
        foreach (var badge in _rankingBadges)
            badge.SetActiveRecursively(false);
        _regionalBadge.SetActiveRecursively(false);

        _missionIndicator.SetActiveRecursively(CacheMission.GetMission(info) != null);

        // Las misiones no deberian mostrar el trofeo
        if (CacheMission.GetMission(info) != null)
            return;

        int honorRangeIndex = CachePVP.GetRangeForHonor(info.HonorPoints);
        if (honorRangeIndex >= 0 && honorRangeIndex < _rankingBadges.Length)
            _rankingBadges[honorRangeIndex].SetActiveRecursively(true);
        else if (CachePVP.IsRegionalChampion(info))
            _regionalBadge.SetActiveRecursively(true);
    }

    /// <summary>
    /// Hides every action button and shows why: same guild, level too low or too high compared with
    /// the player's level, or already raided. Otherwise the text is hidden and the peace-treaty
    /// countdown stays for Update to refresh.
    /// </summary>
    private void InitClosedToInvasion()
    {
        _bombardButton.gameObject.SetActiveRecursively(false);
        _bombardLabel.gameObject.SetActiveRecursively(false);
        _invadeButton.gameObject.SetActiveRecursively(false);
        _yesButton.gameObject.SetActiveRecursively(false);
        _noButton.gameObject.SetActiveRecursively(false);
        _breakPeaceTreatyLabel.gameObject.SetActiveRecursively(false);

        if (IsInPlayerGuild(_info))
        {
            // Show unable to attack, in Same Guild
            _peaceTreaty.gameObject.SetActiveRecursively(false);
            _textLabel.Text = _unableToAttackSameGuild;
        }
        else if (_info.TooLowLevel)
        {
            // Show unable to attack, low level
            _peaceTreaty.gameObject.SetActiveRecursively(false);
            if (_info.Level < CacheTeamInfo.GetPlayerLevel())
            {
                _textLabel.Text = _unableToAttackLowLevel;
            }
            else
            {
                _textLabel.Text = _unableToAttackHighLevel;
            }
        }
        else if (_info.PeaceTreatyReason == PeaceTreatyReason.Defeat)
        {
            // Show unable to attack, already raided
            _peaceTreaty.gameObject.SetActiveRecursively(false);
            _textLabel.Text = _unableToAttackAlreadyRaided;
        }
        else
        {
            // Show Peace Treaty
            _textLabel.gameObject.SetActiveRecursively(false);
        }

        _closePopupButton.AddInputDelegate(OnClose);
    }

    /// <summary>
    /// Shows the bombard and invade actions; bombard is enabled and wired only while the catapult
    /// is loaded, with the matching label. Also reached from UpdatePeaceTreatyState after the
    /// hidden buttons are reactivated.
    /// </summary>
    private void InitOpenToInvasion()
    {
        _textLabel.gameObject.SetActiveRecursively(false);
        _peaceTreaty.gameObject.SetActiveRecursively(false);
        _yesButton.gameObject.SetActiveRecursively(false);
        _noButton.gameObject.SetActiveRecursively(false);
        _breakPeaceTreatyLabel.gameObject.SetActiveRecursively(false);

        _bombardEnabled = CachePVP.GetCatapultReloadState().IsLoaded();
        _bombardButton.controlIsEnabled = _bombardEnabled;
        if (_bombardEnabled)
        {
            _bombardButton.AddInputDelegate(OnBombardClick);
            _bombardLabel.Text = _catapultAvailable;
        }
        else
        {
            _bombardButton.RemoveInputDelegate(OnBombardClick);
            _bombardLabel.Text = _catapultUnavailable;
        }

        _invadeButton.AddInputDelegate(OnInvadeClick);
        _invadeButtonSprite.AddInputDelegate(OnInvadeClick);

        _closePopupButton.AddInputDelegate(OnClose);
    }

    private void Update()
    {
        if (!_initComplete)
            return;

        GUICamera.Instance.PositionHUDBasedOnWorldPosition(gameObject, _positionToFollow);

        // Blocked castles keep a countdown only when the block is a peace treaty; same-guild and
        // too-low-level castles never turn attackable here.
        if (_openToInvasion)
            UpdateBombardButtonState();
        else if (!IsInPlayerGuild(_info) && !_info.TooLowLevel)
            UpdatePeaceTreatyState();
    }

    /// <summary>
    /// Compares the live catapult state with _bombardEnabled and rewires only on a change, so
    /// OnBombardClick is not added again every frame.
    /// </summary>
    private void UpdateBombardButtonState()
    {
        if (_isShowingConfimation)
            return;

        bool catapultLoaded = CachePVP.GetCatapultReloadState().IsLoaded();
        if (!catapultLoaded && _bombardEnabled)
        {
            _bombardEnabled = catapultLoaded;
            _bombardButton.controlIsEnabled = catapultLoaded;
            _bombardButton.RemoveInputDelegate(OnBombardClick);
            _bombardLabel.Text = _catapultUnavailable;
        }
        else if (catapultLoaded && !_bombardEnabled)
        {
            _bombardEnabled = catapultLoaded;
            _bombardButton.controlIsEnabled = catapultLoaded;
            _bombardButton.AddInputDelegate(OnBombardClick);
            _bombardLabel.Text = _catapultAvailable;
        }
    }
    /// <summary>
    /// Once the treaty is no longer valid, the popup switches to the attack layout, and
    /// _openToInvasion routes later frames to UpdateBombardButtonState.
    /// </summary>
    private void UpdatePeaceTreatyState()
    {
        if (_info.HasValidPeaceTreaty())
        {
            _peaceTreaty.SetValues((int)_info.GetPeaceTreatyRemainingTimeInSeconds(), (int)_info.GetPeaceTreatyLengthInSeconds());
        }
        else
        {
            // The time reached zero, enable invasion
            _bombardButton.gameObject.SetActiveRecursively(true);
            _bombardLabel.gameObject.SetActiveRecursively(true);
            _invadeButton.gameObject.SetActiveRecursively(true);
            _openToInvasion = true;
            InitOpenToInvasion();
        }
    }

    /// <summary>
    /// Replaces the bombard and invade buttons with yes and no. Their delegates are removed first
    /// so neither can fire while the question is shown.
    /// </summary>
    public void ShowBreakPeaceTreatyConfirmation(Action methodToCallAfterConfirmation)
    {
        _methodToCallAfterConfirmation = methodToCallAfterConfirmation;
        _isShowingConfimation = true;
        if (_bombardButton.gameObject.active)
        {
            _bombardButton.RemoveInputDelegate(OnBombardClick);
            _bombardButton.gameObject.SetActiveRecursively(false);
            _bombardLabel.gameObject.SetActiveRecursively(false);
        }

        _invadeButton.RemoveInputDelegate(OnInvadeClick);
        _invadeButtonSprite.RemoveInputDelegate(OnInvadeClick);

        _invadeButton.gameObject.SetActiveRecursively(false);
        _yesButton.gameObject.SetActiveRecursively(true);
        _yesButton.SetInputDelegate(OnBreakPeaceTreatyConfirm);
        _noButton.gameObject.SetActiveRecursively(true);
        _noButton.SetInputDelegate(OnBreakPeaceTreatyCancel);
        _breakPeaceTreatyLabel.gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// EventCastleTravelStarted fires before the map controller starts the action. The popup then
    /// destroys itself, which raises EventPopupClosed in OnDestroy.
    /// </summary>
    public void BombardCastle()
    {
        if (EventCastleTravelStarted != null)
            EventCastleTravelStarted(_info);
        _mapController.BombardCastle(_info);
        Destroy(gameObject);
    }

    public void InvadeCastle()
    {
        if (EventCastleTravelStarted != null)
            EventCastleTravelStarted(_info);
        _mapController.StartPVPCastle(_info);
        Destroy(gameObject);
    }

    /// <summary>
    /// PRESS clears the flag, a DRAG sets it, and the RELEASE after it is ignored, while PRESS then
    /// RELEASE runs the stored action. The same pattern guards the click handlers below.
    /// </summary>
    public void OnBreakPeaceTreatyConfirm(ref POINTER_INFO inf)
    {
        if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _confirmMoved = false;
            return;
        }

        if (inf.evt == POINTER_INFO.INPUT_EVENT.DRAG)
            _confirmMoved = true;

        if (_confirmMoved)
        {
            return;
        }

        if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            _methodToCallAfterConfirmation();
            _isShowingConfimation = false;
        }
    }

    /// <summary>
    /// Declining destroys the popup without attacking.
    /// </summary>
    public void OnBreakPeaceTreatyCancel(ref POINTER_INFO inf)
    {
        if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _cancelMoved = false;
            return;
        }

        if (inf.evt == POINTER_INFO.INPUT_EVENT.DRAG)
            _cancelMoved = true;

        if (_cancelMoved)
        {
            return;
        }
        
        if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// EventBombardButton fires on every accepted tap, before the peace-treaty check decides
    /// between asking for confirmation and bombarding at once.
    /// </summary>
    public void OnBombardClick(ref POINTER_INFO inf)
    {
        if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _bombardMoved = false;
            return;
        }

        if (inf.evt == POINTER_INFO.INPUT_EVENT.DRAG)
            _bombardMoved = true;

        if (_bombardMoved)
        {
            return;
        }
        
        if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            if (EventBombardButton != null)
                EventBombardButton();

            if (CachePeaceTreaties.GetPeaceTreatyRemainingSeconds() > 0)
                ShowBreakPeaceTreatyConfirmation(BombardCastle);
            else
                BombardCastle();
        }
    }

    /// <summary>
    /// Same flow as bombard but raises no event; more than zero treaty seconds left asks for
    /// confirmation first.
    /// </summary>
    public void OnInvadeClick(ref POINTER_INFO inf)
    {
        if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _invadeMoved = false;
            return;
        }

        if (inf.evt == POINTER_INFO.INPUT_EVENT.DRAG)
            _invadeMoved = true;

        if (_invadeMoved)
        {
            return;
        }
        
        if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            if (CachePeaceTreaties.GetPeaceTreatyRemainingSeconds() > 0)
                ShowBreakPeaceTreatyConfirmation(InvadeCastle);
            else
                InvadeCastle();
        }
    }

    /// <summary>
    /// Reacts on PRESS rather than release, and clears the selection set in Init before destroying
    /// the popup.
    /// </summary>
    public void OnClose(ref POINTER_INFO inf)
    {
        if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            MapController.Instance.SelectedQuestId = string.Empty;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The fly-over menu's in-out animation plays on press and leaves the popup open.
    /// </summary>
    public void OnFlyOverButtonPress(ref POINTER_INFO inf)
    {
        if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _flyOverInOutAnimation.PlayInOutAnimation();
        }
    }

    public void OnGuildInviteButtonPress(ref POINTER_INFO inf)
    {
        if (inf.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            StartCoroutine(InvitePlayer(_info.id));
        }
    }

    /// <summary>
    /// Disables the button for the rest of the popup's life, waits for the guild request, then
    /// shows feedback for three known outcomes. Any other failure reason shows nothing.
    /// </summary>
    IEnumerator InvitePlayer(string userId)
    {
        _guildInviteButton.controlIsEnabled = false;
        _guildInviteButton.animation.Stop();

        Coroutine<InviteToGuildRequest.FailureReason> failure = GuildManager.Instance.InviteToGuild(userId);
        yield return failure.coroutine;

        if (failure.Value == InviteToGuildRequest.FailureReason.NoFailure)
        {
            ShowFeedback("Player Invited!", _goodFeedbackColor, _guildInviteButton.transform);
        }
        else if (failure.Value == InviteToGuildRequest.FailureReason.PlayerAlreadyInAGuild)
        {
            ShowFeedback("Player already in a Guild!", _badFeedbackColor, _guildInviteButton.transform);

        }
        else if (failure.Value == InviteToGuildRequest.FailureReason.PlayerDoesNotHavePermission)
        {
            ShowFeedback("You don't have permission to recruit!", _badFeedbackColor, _guildInviteButton.transform);
        }

        // Restores the scale, which the stopped animation may have left changed.
        _guildInviteButton.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Runs however the popup is destroyed, so EventPopupClosed is always raised and a pending
    /// bookmark popup is opened rather than lost.
    /// </summary>
    private void OnDestroy()
    {
        if (_bookmarkOpenRoutineRunning)
        {
            OpenBookmark();
        }

        if (EventPopupClosed != null)
            EventPopupClosed();
    }
}
