/*
 * Makes an animation show only its end state once the object has been hidden. Start turns off
 * autoplay. The first OnDisable after Start samples the clip at its end once, and each later
 * OnEnable samples the end again.
 */
using UnityEngine;

public class OneTimeAnimation : MonoBehaviour
{
    private bool _started;
    private bool _setAnimations;

    void Start()
    {
        if (animation != null)
        {
            animation.playAutomatically = false;
        }
        _started = true;
    }

    void OnDisable()
    {
        if (_started && !_setAnimations)
        {
            _setAnimations = true;
            SetAnimations();
        }
    }

    void OnEnable()
    {
        if (_started && _setAnimations && animation != null)
        {
            AnimationUtil.SampleInAnimationEnd(animation);
        }
    }

    public void SetAnimations()
    {
        // Calls Start again so autoplay is off even when this runs before Unity has called Start.
        Start();

        if (animation != null)
        {
            AnimationUtil.SampleInAnimationEnd(animation);
        }
    }
}
