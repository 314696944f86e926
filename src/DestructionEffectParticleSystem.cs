/*
 * Plays the particle system as a destruction effect. A coroutine turns emission off after
 * _timeToDisableParticleSystem, and the object is destroyed after _timeToDestroyPart. Either step
 * is skipped when its time is zero or less.
 */
using UnityEngine;
using System.Collections;

public class DestructionEffectParticleSystem : DestructionEffect
{
    public float _timeToDisableParticleSystem = 2.0f;
    public float _timeToDestroyPart = 5.0f;

    public override void StartEffect()
    {
        particleSystem.Play();
        if (_timeToDisableParticleSystem > 0.0f)
        {
            StartCoroutine(DisableEmission(_timeToDisableParticleSystem));
        }
        if (_timeToDestroyPart > 0.0f)
        {
            Destroy(gameObject, _timeToDestroyPart);
        }
    }

    private IEnumerator DisableEmission(float time)
    {
        yield return new WaitForSeconds(time);
        particleSystem.enableEmission = false;
    }

    public override void SkipEffect()
    {
        // SkipEffect applies both steps immediately, under the same positive-time conditions as
        // StartEffect.
        if (_timeToDisableParticleSystem > 0.0f)
        {
            particleSystem.enableEmission = false;
        }
        if (_timeToDestroyPart > 0.0f)
        {
            Destroy(gameObject);
        }
    }
}
