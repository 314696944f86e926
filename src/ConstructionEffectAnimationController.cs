/*
 * Controls a construction effect made of one Animation clip, particle systems, extra objects and a
 * plank effect. Setup poses it at the clip's first frame with everything off. PlayEnterAnimation
 * plays the clip forward, SetInProgress freezes it on the last frame with planks, extras and
 * emission on, and PlayExitAnimation plays it backward to the start. IsAnimating lets callers wait
 * for the enter and exit animations to finish.
 */
using UnityEngine;

public class ConstructionEffectAnimationController : MonoBehaviour
{
    public Animation _constructionAnimation;
    public ParticleSystem[] _particles;
    public GameObject[] _extraAnimations;
    public PlanksBumpAnimation _plankEffect;

    private void OnEnable()
    {
        // Each time the component is enabled, the extra objects' active state is matched to
        // whether the plank effect is enabled.
        Hierarchy.EnsureGameObjectsActivity(_extraAnimations, _plankEffect.enabled);
    }

    public void Setup(Transform constructionAnimationAnchor)
    {
        Hierarchy.ParentToAndResetLocals(transform, constructionAnimationAnchor);

        _plankEffect.enabled = false;
        foreach (GameObject go in _extraAnimations)
        {
            go.SetActiveRecursively(false);
        }
        foreach (ParticleSystem ps in _particles)
        {
            ps.enableEmission = false;
        }
        // Playing, setting time 0, sampling and then stopping poses the object at the first frame
        // without leaving the clip running.
        _constructionAnimation.Play();
        _constructionAnimation[_constructionAnimation.clip.name].normalizedTime = 0.0f;
        _constructionAnimation.Sample();
        _constructionAnimation.Stop();
    }

    public void PlayEnterAnimation()
    {
        _constructionAnimation[_constructionAnimation.clip.name].normalizedTime = 0.0f;
        _constructionAnimation[_constructionAnimation.clip.name].speed = 1f;
        _constructionAnimation.Play();
        _plankEffect.enabled = false;
        Hierarchy.EnsureGameObjectsActivity(_extraAnimations, false);
        foreach (ParticleSystem ps in _particles)
        {
            ps.enableEmission = false;
        }
    }

    public void SetInProgress()
    {
        _constructionAnimation.Play();
        // Same pose-and-stop pattern as Setup, but at normalizedTime 1, the clip's final frame.
        _constructionAnimation[_constructionAnimation.clip.name].normalizedTime = 1.0f;
        _constructionAnimation.Sample();
        _constructionAnimation.Stop();
        _plankEffect.enabled = true;
        Hierarchy.EnsureGameObjectsActivity(_extraAnimations, true);
        foreach (ParticleSystem ps in _particles)
        {
            ps.enableEmission = true;
        }
    }

    public void PlayExitAnimation()
    {
        _constructionAnimation[_constructionAnimation.clip.name].normalizedTime = 1.0f;
        // Starting at 1.0 with speed -1 runs the clip backward to its start, reversing the enter
        // animation.
        _constructionAnimation[_constructionAnimation.clip.name].speed = -1f;
        _constructionAnimation.Play();
        _plankEffect.enabled = false;
        Hierarchy.EnsureGameObjectsActivity(_extraAnimations, false);
        foreach (ParticleSystem ps in _particles)
        {
            ps.enableEmission = false;
        }

    }

    public bool IsAnimating
    {
        get
        {
            return _constructionAnimation.isPlaying;
        }
    }
}
