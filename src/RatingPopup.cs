/*
 * Asks the player for a rating after chosen events. Create skips the popup on the login screen,
 * when the team's Rating flag is set, or when the event was already shown; otherwise it builds an
 * alert and logs the start. Any button marks the event done in player prefs, so it never appears
 * again. The second button also sends a RatingRequest and, on success, opens the download link
 * before the popup destroys itself.
 */
using System.Collections;
using UnityEngine;


public class RatingPopup : AlertPopup
{
    private RatingEvent _event;

    /// <summary>
    /// The latest popup created. Once its object is destroyed, Unity's null comparison makes
    /// IsPopupOpen return false.
    /// </summary>
    static RatingPopup _popup;
    
    public static AlertPopup Create(RatingEvent ratingEvent)
    {
        if (GameManager.Instance.CurrentState == GameManager.State.LoginScreen || CacheTeamInfo.Rating || HasEventDone(ratingEvent))
        {
            return null;
        }

        _popup = new GameObject().AddComponent<RatingPopup>();
        // Button index 0 is the refusal and index 1 the acceptance, which AlertBtnClicked checks.
        _popup.Init(EventTextTitle(ratingEvent), EventTextBody(ratingEvent), new string[] { "No.", "Sure!" });
        _popup.SetEvent(ratingEvent);
        AnalyticsManager.Instance.Logger.BeginRating(ratingEvent);
        return _popup;
    }

    public static bool IsPopupOpen()
    {
        return _popup != null;
    }

    void SetEvent(RatingEvent ratingEvent)
    {
        _event = ratingEvent;
    }

    static string EventTextTitle(RatingEvent ratingEvent)
    {
        switch(ratingEvent)
        {
            case RatingEvent.CraftSilver:
                return "Outstanding craft m'lord!";
            case RatingEvent.CraftGold:
                return "Outstanding craft m'lord!";
            case RatingEvent.WinPVP:
                return "Hell of a fight M'lord!";
            default:
                return "default";
        }
    }

    static string EventTextBody(RatingEvent ratingEvent)
    {
        switch (ratingEvent)
        {
            case RatingEvent.CraftSilver:
                return "This will help you slay all champions defending your neighbor's castle! Having a good time collecting overwhelming items?\nPlease give us a rating and support our game!";
            case RatingEvent.CraftGold:
                return "This will help you slay all champions defending your neighbor's castle! Having a good time collecting overwhelming items?\nPlease give us a rating and support our game!";
            case RatingEvent.WinPVP:
                return "Keep putting castles to the ground and maybe some day these sissies will learn how to draw a sword! Having a good time pillaging your neighbors?\nPlease give us a rating and support our game!";
            default:
                return "default";
        }
    }

    protected override void AlertBtnClicked(string buttonClicked)
    {
        base.AlertBtnClicked(buttonClicked);
        // Marked done whichever button was chosen.
        SetEventDone(_event);
        StartCoroutine(WaitRating(_buttonIndexClicked == 1));
    }

    private IEnumerator WaitRating(bool sendRequest)
    {
        if (sendRequest)
        {
            RatingRequest request = new RatingRequest();
            RequestQueue.Instance.Add(request);
            // Polls once per frame until the queued request completes.
            while (!request.IsComplete())
                yield return null;
            if (request.WasSuccessful())
            {
                AnalyticsManager.Instance.Logger.Rating(_event);
                Application.OpenURL(CacheVersion.Info.downloadLink);
            }
        }
        // Reached on both paths, so the popup object is always removed.
        Destroy(gameObject);
    }

    public static bool HasEventDone(RatingEvent ratingEvent)
    {
        // The key is RatingEvent_ followed by the enum name. A stored 1 means done, and a missing
        // key reads as 0.
        return ValteRixPlayerPrefs.GetInt("RatingEvent_" + ratingEvent.ToString(), 0) == 1;
    }

    private static void SetEventDone(RatingEvent ratingEvent)
    {
        ValteRixPlayerPrefs.SetInt("RatingEvent_" + ratingEvent.ToString(), 1);
        // Written to storage at once.
        ValteRixPlayerPrefs.Save();
    }

    public static void SetAllEventsDone()
    {
        SetEventDone(RatingEvent.CraftSilver);
        SetEventDone(RatingEvent.CraftGold);
        SetEventDone(RatingEvent.WinPVP);
    }
}
