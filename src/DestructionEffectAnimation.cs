/*
 * Plays the object's animation as a destruction effect. When _timeToDestroyPart is positive, the
 * object is destroyed after that delay. Skipping destroys the object at once, or, with no positive
 * delay, jumps the animation to its end.
 */
using UnityEngine;

public class DestructionEffectAnimation : DestructionEffect
{
    public float _timeToDestroyPart = 5.0f;

    public override void StartEffect()
    {
        animation.Play();
        if (_timeToDestroyPart > 0.0f)
        {
            Destroy(gameObject, _timeToDestroyPart);
        }
    }

    public override void SkipEffect()
    {
        if (_timeToDestroyPart > 0.0f)
        {
            Destroy(gameObject);
        }
        else
        {
            AnimationUtil.SampleInAnimationEnd(animation);
        }
    }
}
