/*
 * Drives the battle HUD. Init passes the team and mode to the quest popup, minimap, skill buttons
 * and mercenary button, starts the delayed setup of the surrender icon and battle timeout, and
 * builds the scroll feedback icons. The other public methods are called later to play in and out
 * animations for each part. They read the stored team and mode, so Init must run first. While the
 * component exists, its single live instance is reachable through Instance. In pacifist mode the
 * battle buttons are never created, and the whole interface object is deactivated instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameInterface : MonoBehaviour
{
    /// <summary>
    /// One second. It is both the gap between scroll feedback reveals and the wait before the HUD
    /// is hidden after its out animations.
    /// </summary>
    private const float _feedbackTime = 1.0f;

    public MercenaryButton _mercenaryButton;
    public SkillButtonsFrame _skillButtonsFrame;
    public QuestBattlePopup _questBattlePopup;
    public BattleMinimap _battleMinimap;
    public SurrenderIcon _surrenderIcon;
    public BattleTimeOutController _battleTimeout;
    public Transform _scrollFeedbackAnchor;

    private TeamController _team;
    private IngameMode _ingameMode;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes and
    /// after it is destroyed.
    /// </summary>
    private static IngameInterface _instance = null;
    public static IngameInterface Instance { get { return _instance; } }
    private List<GameObject> _scrollFeedbackList;

    /// <summary>
    /// Scrolls that can show a feedback icon in battle. Only those that CacheScrolls reports as
    /// active get one.
    /// </summary>
    private readonly ScrollAsset[] _battleScrolls = { 
        ScrollAsset.scrollHeroDmg,
        ScrollAsset.scrollHeroHp,
        ScrollAsset.scrollHeroXp,
        ScrollAsset.scrollPetXp,
    };

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void Init(TeamController team, IngameModeDescriptor igm, IngameModeController modeController)
    {
        // Stored first because the surrender coroutine and CreateButtons both read _team.
        _team = team;
        StartCoroutine(CreateSurrenderBar());

        StartCoroutine(InitBattleTimeout(modeController));
        
        // Must be set before CreateButtons, which checks for the tutorial mode when deciding
        // whether to keep the mercenary button.
        _ingameMode = igm.mode;

        _questBattlePopup.Init(igm.stage, igm.mode, igm.level);
        _battleMinimap.Init(team, igm);

        CreateButtons();
        // Still works when CreateBattleButtons has just destroyed the mercenary button, because
        // Unity defers Destroy to the end of the frame.
        _mercenaryButton._inOutAnimation.SampleInAnimationStart();

        SetScrollFeedbacks();
    }

    private void SetScrollFeedbacks()
    {
        // Rebuilt on each call. Icons follow the order of _battleScrolls and skip inactive
        // scrolls.
        _scrollFeedbackList = new List<GameObject>();

        foreach (var scroll in _battleScrolls)
        {
            if (CacheScrolls.IsActive(scroll))
            {
                _scrollFeedbackList.Add(IconBankManager.Instance.GetScrollFeedback(scroll, ScrollType.Superior));
            }
        }

        var distanceBetween = 0.2f;
        var offset = 0.0f;

        foreach (var feedback in _scrollFeedbackList)
        {
            Hierarchy.ParentToAndResetLocals(feedback.transform, _scrollFeedbackAnchor);
            // Each icon sits 0.2 below the previous one. With three active scrolls the local y
            // values are 0, -0.2 and -0.4.
            feedback.transform.localPosition = new Vector3(0.15f, offset, 0);

            // Kept hidden until PlayScrollFeedback reveals them.
            feedback.SetActiveRecursively(false);

            offset -= distanceBetween;
        }
    }

    public void ReadyMercenaryButton()
    {
        _mercenaryButton.Ready();
    }

    public void PlayMinimapIn()
    {
        _battleMinimap.PlayInAnimation();
    }

    public void PlayScrollFeedback()
    {
        StartCoroutine(PlayFeedbackTimed());
    }

    /// <summary>
    /// Shows the feedback icons one by one, one second apart, so with three icons the last appears
    /// two seconds after the call.
    /// </summary>
    private IEnumerator PlayFeedbackTimed()
    {
        foreach (var scroll in _scrollFeedbackList)
        {
            scroll.SetActiveRecursively(true);
            yield return new WaitForSeconds(_feedbackTime);
        }
    }

    public void PlayBattleHudIn()
    {
        // Pacifist battles have no battle buttons, so nothing is animated.
        if (_team.modeController.Pacifist == false)
        {
            // A used mercenary button animates in; otherwise it is held at the start of its in
            // animation.
            if (_mercenaryButton.IsUsed())
            {
                _mercenaryButton._inOutAnimation.PlayInAnimation(0.0f);
            }
            else
            {
                _mercenaryButton._inOutAnimation.SampleInAnimationStart();
            }
            _skillButtonsFrame.PlayInAnimation();
        }
    }

    public void PlaySkillButtonInAnimation(int index)
    {
        _skillButtonsFrame.PlaySkillButtonInAnimation(index);
    }

    public void PlayMercenarySkillButtonInAnimation()
    {
        _skillButtonsFrame.PlayMercenarySkillButtonInAnimation();
    }

    /// <summary>
    /// Returned as an enumerator so the caller can run it as a coroutine. The buttons are hidden
    /// about one second after the out animations start.
    /// </summary>
    public IEnumerator PlayBattleHudOut()
    {
        if (_team.modeController.Pacifist == false)
        {
            if (_mercenaryButton.IsUsed())
            {
                _mercenaryButton._inOutAnimation.PlayOutAnimation(0.0f);
            }
            _skillButtonsFrame.PlayOutAnimation();

            // The minimap stays in place during the tutorial battle.
            if (_ingameMode != IngameMode.TutorialBattle)
            {
                _battleMinimap.PlayOutAnimation();
            }

            yield return new WaitForSeconds(_feedbackTime);

            // Deactivates the whole interface object, not only the buttons.
            HideButtons();
        }

        yield return null;
    }

    public void PlayQuestPopupIn()
    {
        _questBattlePopup.PlayInAnimation();
    }

    public void PlayQuestPopupOut()
    {
        _questBattlePopup.PlayOutAnimation();
    }

    private void CreateButtons()
    {
        if (_team.modeController.Pacifist == false)
        {
            CreateBattleButtons();
        }
        else
        {
            HideButtons();
        }
    }

    private void CreateBattleButtons()
    {
        // The mercenary button is kept only when the team has a mercenary and this is not the
        // tutorial battle; otherwise its object is destroyed.
        if (_team.teamInfo.HasMercenary() && _ingameMode != IngameMode.TutorialBattle)
        {
            _mercenaryButton.Init(_team);
        }
        else
        {
            Destroy(_mercenaryButton.gameObject);
        }

        _skillButtonsFrame.Init(_team);
    }

    /// <summary>
    /// Hides the surrender icon at once and only initialises it with the team six seconds into the
    /// battle.
    /// </summary>
    private IEnumerator CreateSurrenderBar()
    {
        _surrenderIcon.Hide();

        /* Timedelay */
        yield return new WaitForSeconds(6);
        _surrenderIcon.Init(_team);
    }

    private IEnumerator InitBattleTimeout(IngameModeController igc)
    {
        // Waits one frame before reading the mode descriptor from LevelManager.
        yield return null;

        // PVPCastle battles configure the timeout with the third argument true and start it four
        // seconds later. Every other mode starts it at once with false.
        if (LevelManager.GetInstance().modeDescriptor.mode == IngameMode.PVPCastle)
        {
            _battleTimeout.Init(igc.TimeoutInSeconds, igc.TimeoutDisplayTimeInSeconds, true);
            yield return new WaitForSeconds(4.0f);
            _battleTimeout.Run();
        }
        else
        {
            _battleTimeout.Init(igc.TimeoutInSeconds, igc.TimeoutDisplayTimeInSeconds, false);
            _battleTimeout.Run();
        }
    }

    public void HideSurrenderBar()
    {
        _surrenderIcon.Hide();
    }

    public bool ShowingSurrenderBar
    {
        get { return _surrenderIcon.IsShowing; }
    }

    public void HideButtons()
    {
        // Deactivates this object and every child, so it hides more than the buttons. Both
        // PlayBattleHudOut and the pacifist setup call it.
        gameObject.SetActiveRecursively(false);
    }
}
