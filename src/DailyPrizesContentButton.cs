/*
 * Sets up one day's cell in the daily-prize list. The current day's cell keeps a grab button wired
 * to OnGrabButton, while every other cell loses its button. Pressing grab plays the cell's
 * animation, then its out animation, and the controller popup is told only when that finishes.
 * Init must run before any press, since it caches the InOutAnimation and controller.
 */
using UnityEngine;
using System.Collections;

public class DailyPrizesContentButton : MonoBehaviour
{
    // ----------------------------------------------
    // Public
    // ----------------------------------------------

    public UIButton _grabButton;
    public GameObject _checkImage;

    public void Init(DailyRewardPopup controller, int currentDay, int dayIndex)
    {
        _inOutAnimation = GetComponent<InOutAnimation>();
        _inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;

        _controller = controller;

        if (dayIndex == currentDay)
        {
            // this is the current day
            SetupGrabButton();
        }
        else
        {
            // this is just a normal day
            SetupCheckImage();
        }
    }

    public void HideCheckImage()
    {
        if (_checkImage != null)
            Destroy(_checkImage);
    }

    // ----------------------------------------------
    // Private
    // ----------------------------------------------

    private void SetupGrabButton()
    {
        HideCheckImage();
        // The handler is referenced by name as a string, so renaming OnGrabButton silently breaks
        // the button.
        _grabButton.scriptWithMethodToInvoke = this;
        _grabButton.methodToInvoke = "OnGrabButton";
    }

    private void SetupCheckImage()
    {
        Destroy(_grabButton.gameObject);
    }

    private void OnGrabButton()
    {
        animation.Play();
        StartCoroutine(WaitAnimationAndClose());
    }

    private IEnumerator WaitAnimationAndClose()
    {
        yield return StartCoroutine(AnimationUtil.WaitWhileIsplaying(animation));
        _inOutAnimation.PlayOutAnimation(0f);
    }

    private void OnOutAnimationFinished()
    {
        // Unsubscribing first means the controller is notified once per grab even if the out
        // animation plays again.
        _inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
        _controller.OnGrabButton();
    }

    // ----------------------------------------------
    // Private Data
    // ----------------------------------------------

    private InOutAnimation _inOutAnimation;
    private DailyRewardPopup _controller;
}
