/*
 * Static helpers that instantiate tutorial and home-castle popups from the prefab banks and
 * initialise them. The coroutine variants also run each popup on a caller-supplied MonoBehaviour
 * until it reports done, then wait 0.8 seconds. The dialog variants also destroy the dialog, so it
 * is gone when the caller resumes.
 */
using UnityEngine;
using System.Collections;

public static class PopupUtil
{
    public static TutorialDialog CreateDialog(string s, string s2)
    {
        // Defaults to the left side with the game assistant portrait, no offset and no hidden
        // button.
        return CreateDialog(s, s2, TutorialDialog.Side.Left, PortraitFace.GameAssistant);
    }

    public static TutorialDialog CreateDialog(string s, string s2, TutorialDialog.Side side, PortraitFace face, float yOffset = 0f, UIButton hiddenBtn = null)
    {
        TutorialDialog prefab = null;
        // The primary and secondary sides of each edge share one prefab; the side value is still
        // passed to Init.
        switch (side)
        {
            case TutorialDialog.Side.Left:
            case TutorialDialog.Side.LeftSecondary:
                prefab = PrefabBankTutorial.Instance.tutorialDialogLeft;
                break;

            case TutorialDialog.Side.Right:
            case TutorialDialog.Side.RightSecondary:
                prefab = PrefabBankTutorial.Instance.tutorialDialogRight;
                break;
        }

        TutorialDialog dialog = (TutorialDialog)Object.Instantiate(prefab);
        dialog.Init(side, yOffset);
        dialog.ShowText(s, s2);
        dialog.SetPortrait(face);
        dialog.SetHiddenButton(hiddenBtn);

        return dialog;
    }

    public static IEnumerator DisplayDialogAndWaitForHide(MonoBehaviour mb, string s, string s2, TutorialDialog.Side side, PortraitFace face, float yOffset = 0f)
    {
        TutorialDialog td = CreateDialog(s, s2, side, face, yOffset);

        // Starting the dialog's coroutine on mb is needed because a static class cannot start
        // coroutines itself. The caller resumes only once WaitForClickAndHide finishes.
        yield return mb.StartCoroutine(td.WaitForClickAndHide());

        yield return new WaitForSeconds(0.8f);

        Object.Destroy(td.gameObject);
    }

    public static IEnumerator DisplayDialogAndWaitForHideClickingOnButton(UIButton btn, MonoBehaviour mb, string s, string s2, TutorialDialog.Side side, PortraitFace face, Rect area, float yOffset = 0f)
    {
        TutorialDialog td = CreateDialog(s, s2, side, face, yOffset);
        // Replaces the null hidden button that CreateDialog set with btn.
        td.SetHiddenButton(btn);

        yield return mb.StartCoroutine(td.WaitForClickAndHide());

        yield return new WaitForSeconds(0.8f);

        Object.Destroy(td.gameObject);
    }

    public static MissionHomeCastlePopup CreateMissionPopup()
    {

        MissionHomeCastlePopup prefab = null;
        prefab = PrefabBank.Instance.prefabBankModeHomeCastle.missionHomeCastlePopup;

        MissionHomeCastlePopup popup = (MissionHomeCastlePopup)Object.Instantiate(prefab);
       
        return popup;
    }

    public static DailyRewardPopup CreateDailyRewardPopup()
    {
        DailyRewardPopup popup = (DailyRewardPopup)MonoBehaviour.Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.dailyRewardPopupPrefab);
        popup.Init();
        return popup;
    }

    public static DailyRewardPopupOld CreateDailyRewardPopupOld()
    {
        DailyRewardPopupOld popup = (DailyRewardPopupOld)MonoBehaviour.Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.dailyRewardPopupOldPrefab);
        popup.Init();
        return popup;
    }

    public static IEnumerator DisplayDailyRewardPopupAndWaitForHide(MonoBehaviour mb) 
    {

        // Version 0 selects the current popup, and any other value uses DailyRewardPopupOld.
        // Neither branch destroys the popup.
        if (CentralCache.info.dailyRewardVersion == 0)
        {
            DailyRewardPopup dailyRewardPopup = CreateDailyRewardPopup();
            yield return mb.StartCoroutine(dailyRewardPopup.WaitForCompletion());
        }
        else
        {
            DailyRewardPopupOld dailyRewardPopup = CreateDailyRewardPopupOld();
            yield return mb.StartCoroutine(dailyRewardPopup.WaitForCompletion());
        }
    
        yield return new WaitForSeconds(0.8f);
    }

    public static StarterChestOfferPopup CreateStarterChestOfferPopup()
    {
        StarterChestOfferPopup popup = (StarterChestOfferPopup)MonoBehaviour.Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.staterChestOfferPopupPrefab);
        popup.Init();
        return popup;
    }

    public static IEnumerator DisplayStarterChestPopupAndWaitForHide(MonoBehaviour mb)
    {

        StarterChestOfferPopup starterChestOfferPopup = CreateStarterChestOfferPopup();
        yield return mb.StartCoroutine(starterChestOfferPopup.WaitForCompletion());
    
        yield return new WaitForSeconds(0.8f);
    }

    public static IEnumerator HideAndDestroyDialog(MonoBehaviour mb, TutorialDialog td)
    {
        // Hide is called first, and the object is destroyed 0.8 seconds later, the same delay the
        // display helpers use.
        td.Hide();

        yield return new WaitForSeconds(0.8f);

        Object.Destroy(td.gameObject);
    }

    public static IEnumerator ForcePositioningAt(TeamController team, float targetX)
    {
        // Only waits, checking once per frame, until the team's first member c[0] is within 0.2
        // units in X of targetX. It moves nothing itself.
        while (Distance.X(team.c[0].X, targetX) > 0.2f)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Each factory below returns a fresh instance of a tutorial prefab with no further setup.
    /// </summary>
    public static TutorialDrag CreateTutorialDrag()
    {
        return (TutorialDrag)Object.Instantiate(PrefabBankTutorial.Instance.drag);
    }

    public static TutorialArrow CreateTutorialArrowGreen()
    {
        return (TutorialArrow)Object.Instantiate(PrefabBankTutorial.Instance.greenArrow);
    }

    public static TutorialArrow CreateTutorialArrowRed()
    {
        return (TutorialArrow)Object.Instantiate(PrefabBankTutorial.Instance.redArrow);
    }

    public static GameObject CreateInputAreaLeft()
    {
        return (GameObject)Object.Instantiate(PrefabBankTutorial.Instance.inputAreaLeft);
    }

    public static GameObject CreateInputAreaRight()
    {
        return (GameObject)Object.Instantiate(PrefabBankTutorial.Instance.inputAreaRight);
    }
}
