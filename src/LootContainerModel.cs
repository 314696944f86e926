/*
 * Controls one loot container. Setup attaches an icon under the anchor, and the Play methods run
 * its idle or opening animations by name. The chosen effect stays hidden until ShowChosenEffect
 * turns it on and starts its particle systems.
 */
using System;
using UnityEngine;

public class LootContainerModel : MonoBehaviour
{
    public Transform _iconAnchor;

    public GameObject _chosenEffect;

    public string idleAnimationName = "ResultScreenLootContainerIdle";
    public string openChosenAnimationName = "ResultScreenLootContainerOpenChosen";
    public string openNotChosenAnimationName = "ResultScreenLootContainerOpenWrong";

    private Transform _iconTransform;

    public void Setup(GameObject icon)
    {
        if (icon != null)
        {
            // Moved to the GUI layer and reset to the anchor's origin at unit scale, so it renders
            // and sits inside the container.
            Hierarchy.SetLayerRecursively(icon, CollisionLayers.GUI);
            _iconTransform = icon.transform;
            _iconTransform.parent = _iconAnchor;
            _iconTransform.localPosition = Vector3.zero;
            _iconTransform.localScale = Vector3.one;
        }
    }

    public void AlignIcon()
    {
        // Sets the world rotation, so the icon stays unrotated whatever the container's animation
        // does.
        if (_iconTransform != null)
            _iconTransform.rotation = Quaternion.identity;
    }

    void OnEnable()
    {
        _chosenEffect.SetActiveRecursively(false);
        if (!string.IsNullOrEmpty(idleAnimationName))
            animation[idleAnimationName].normalizedTime = UnityEngine.Random.value;
    }

    public void ShowChosenEffect()
    {
        _chosenEffect.SetActiveRecursively(true);

        ParticleSystem[] particleSystems = _chosenEffect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Play();
        }
    }

    public void PlayAnimationIdle()
    {
        // An empty idle name skips the idle clip entirely.
        if (!string.IsNullOrEmpty(idleAnimationName))
            animation.Play(idleAnimationName);
    }

    public void PlayAnimationOpenChosen()
    {
        animation.Play(openChosenAnimationName);
    }

    public void PlayAnimationOpenNotChosen()
    {
        animation.Play(openNotChosenAnimationName);
    }

    public void SampleInAnimationEndOpenNotChosen()
    {
        AnimationUtil.SampleInAnimationEnd(animation, openNotChosenAnimationName);
    }

    public bool IsAnimating
    {
        get { return animation.isPlaying; }
    }

    public Transform IconTransform
    {
        get { return _iconTransform; }
    }
}
