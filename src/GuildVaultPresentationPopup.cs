/*
 * Info popup that plays an intro animation on Init. The close button plays the outro, and the
 * popup destroys its own GameObject once that finishes.
 */
using UnityEngine;

public class GuildVaultPresentationPopup : MonoBehaviour
{
    public UIButton _closeButton;
    public InOutAnimation _inOutAnimation;

    void Awake()
    {
        _closeButton.scriptWithMethodToInvoke = this;
        _closeButton.methodToInvoke = "OnCloseButton";

        // Sampling the first frame of the in-animation keeps the popup from showing its final pose
        // before Init plays it.
        _inOutAnimation.SampleInAnimationStart();
        _inOutAnimation.EventOutAnimationFinished = OnOutAnimationFinished;
    }

    public void Init()
    {
        _inOutAnimation.PlayInAnimation();
    }

    private void OnCloseButton()
    {
        // Disabled so a second tap cannot restart the out animation.
        _closeButton.controlIsEnabled = false;
        _inOutAnimation.PlayOutAnimation();
    }

    private void OnOutAnimationFinished()
    {
        Destroy(gameObject);
    }
}
