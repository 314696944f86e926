/*
 * Sets up the home castle HUD and plays its entrance. Awake poses the three currency transitions
 * at their first frame and, while the resource-output scroll is active, adds its feedback icon.
 * Show staggers the transitions 0.3 seconds apart, plays the scroll feedback to 60 percent and
 * freezes it, and then waits for the hurry panel to initialize. Update resumes the frozen feedback
 * once the scroll is no longer active. DisableInputButtons switches input on or off for every
 * child HUD together.
 */
using UnityEngine;
using System.Collections;

public class HomeCastleHUD : MonoBehaviour 
{
    public Animation goldTransition;
    public Animation silverTransition;
    public Animation stoneTransition;

    public PlayerInfoHUD playerInfoHUD;

    public CurrencyHUD[] currencyHUDs;

    public PeaceHUD peaceHUD;

    public BuildersHUD _buildersHUD;

    public Transform _scrollFeedbackAnchor;
    public HurryPanel _hurryPanel;

    private GameObject _scrollFeedback;
    private bool _scrollFeedbackAnimationStopped;

    public HurryPanel HurryControler
    {
        get 
        {
            return _hurryPanel; 
        }
    }

    public Transform AddBuilderTransform
    {
        get
        {
            return _buildersHUD._addBuilderButton.transform; 
        }
    }

    /// <summary>
    /// Spot 20 units up that the stone element is moved to before its transition plays.
    /// </summary>
    private readonly Vector3 somewhereFarAway = Vector3.up * 20f;

    private void Awake()
    {
        // Poses each element at its clip's first frame so nothing shows out of place before Show
        // runs.
        SampleAnimation(goldTransition);
        SampleAnimation(silverTransition);
        SampleAnimation(stoneTransition);

        if (CacheScrolls.IsActive(ScrollAsset.scrollResourceOutput))
        {
            _scrollFeedback = IconBankManager.Instance.GetScrollFeedback(ScrollAsset.scrollResourceOutput, ScrollType.Superior);
            Hierarchy.ParentToAndResetLocals(_scrollFeedback.transform, _scrollFeedbackAnchor);

            SampleAnimation(_scrollFeedback.animation);
        }
    }

    public void Init(System.Action<Currency> OnGotoGoldSellerEvt, System.Action<bool> OnShowPlayerAccountPopup, bool moreButtonEnabled)
    {
        playerInfoHUD.Init(OnShowPlayerAccountPopup);

        foreach (CurrencyHUD currencyHUD in currencyHUDs)
        {
            currencyHUD.Init(OnGotoGoldSellerEvt);
        }

        peaceHUD.Init(moreButtonEnabled);
        // The same flag that enables the more button also sets the builders HUD's starting input
        // state.
        _buildersHUD.Init(moreButtonEnabled);
    }

    public void Show()
    {
        StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        // Moves the stone element away for the wait before its own transition starts.
        stoneTransition.transform.position = somewhereFarAway;

        goldTransition.Play();
        yield return new WaitForSeconds(0.3f);

        silverTransition.Play();
        yield return new WaitForSeconds(0.3f);

        stoneTransition.Play();

        if (_scrollFeedback != null)
        {
            yield return new WaitForSeconds(0.3f);
            _scrollFeedback.animation.Play();

            // Stops the feedback clip at 60 percent of its length by setting the state speed to
            // zero, not by stopping it, so Update can resume it later.
            yield return new WaitForSeconds(_scrollFeedback.animation.clip.length * 0.6f);
            _scrollFeedback.animation[_scrollFeedback.animation.clip.name].speed = 0;

            _scrollFeedbackAnimationStopped = true;
        }

        yield return StartCoroutine(_hurryPanel.Init());
    }

    /// <summary>
    /// Play with StopAll, Sample and then Stop applies the first-frame pose without leaving the
    /// clip running.
    /// </summary>
    private void SampleAnimation(Animation anim)
    {
        anim.Play(anim.clip.name, PlayMode.StopAll);
        anim.Sample();
        anim.Stop();
    }

    private void Update()
    {
        // The flag is set only after the freeze and cleared here, so the speed is restored once
        // after the scroll ends.
        if (_scrollFeedbackAnimationStopped && !CacheScrolls.IsActive(ScrollAsset.scrollResourceOutput))
        {
            _scrollFeedbackAnimationStopped = false;
            _scrollFeedback.animation[_scrollFeedback.animation.clip.name].speed = 1;
        }
    }

    public void BumpHurryBuildingButton()
    {
        UpgradeOngoingHUD upgradeBuilding = _hurryPanel.GetUpgradeOngoing(UpgradeOngoingHUD.UpgradeOngoingType.Building);
        if (upgradeBuilding != null)
            upgradeBuilding.BumpHurryButton();
    }

    public void DisableInputButtons(bool disable)
    {
        if (!disable)
        {
            peaceHUD.EnableInput();
            playerInfoHUD.EnableInput();
            _buildersHUD.EnableInput();

            foreach (CurrencyHUD currencyHUD in currencyHUDs)
            {
                currencyHUD.EnableInput();
            }

            _hurryPanel.EnableInput();
        }
        else
        {
            peaceHUD.DisableInput();
            playerInfoHUD.DisableInput();
            _buildersHUD.DisableInput();

            foreach (CurrencyHUD currencyHUD in currencyHUDs)
            {
                currencyHUD.DisableInput();
            }

            _hurryPanel.DisableInput();
        }
    }
}
