/*
 * Drives a full-screen black sprite's alpha between transparent and opaque over set durations.
 * FadeOut and FadeIn only queue a state in _nextFadeState, and LateUpdate promotes it to current
 * once the current state is Finished, so the animation starts on the next Update. Update moves
 * fadeOut toward 1 or 0, then marks the state Finished and raises the matching event. A fade-in
 * hides the sprite when done; a fade-out leaves it shown and opaque.
 */
using System;
using UnityEngine;

public class FadeOutController : MonoBehaviour
{
    public float fadeOutTime = 0.2f;
    public float fadeInTime = 0.3f;
    public SimpleSprite blackSprite;
    private bool fading;
    /// <summary>
    /// Current sprite alpha, from 0 for transparent to 1 for opaque.
    /// </summary>
    private float fadeOut;
    private FadeState _previousFadeState = FadeState.Finished;
    private FadeState _currentFadeState = FadeState.Finished;
    private FadeState _nextFadeState = FadeState.Finished;
    public Action EventFadeOutFinished;
    public Action EventFadeInFinished;

    public FadeState PreviousState
    {
        get
        {
            return this._previousFadeState;
        }
    }

    public FadeState CurrentState
    {
        get
        {
            return this._currentFadeState;
        }
    }

    public FadeState NextState
    {
        get
        {
            return this._nextFadeState;
        }
    }

    public void FadeOut()
    {
        // Forcing Finished lets LateUpdate promote this fade-out even if another fade was running;
        // alpha then restarts from 0.
        this._currentFadeState = FadeState.Finished;
        this.fadeOut = 0.0f;
        this.fading = true;
        this._nextFadeState = FadeState.FadeOut;
        this.blackSprite.renderer.enabled = true;
    }

    public void FadeIn()
    {
        // A fade-in requested while a fade runs is dropped, not queued.
        if (this._currentFadeState != FadeState.Finished)
            return;
        this.fadeOut = 1f;
        this.fading = true;
        this._nextFadeState = FadeState.FadeIn;
        this.blackSprite.renderer.enabled = true;
    }

    public void Update()
    {
        switch (this._currentFadeState)
        {
            case FadeState.FadeOut:
                if (this.fadeOut < 1f)
                {
                    // With fadeOutTime 0.2 at 60 fps, each frame adds about 0.0167 / 0.2 ≈ 0.083,
                    // so alpha reaches 1 after about 12 frames and Finished is set on the
                    // following frame.
                    this.fadeOut = Mathf.Clamp01(this.fadeOut + Time.deltaTime / this.fadeOutTime);
                    break;
                }
                this._previousFadeState = FadeState.FadeOut;
                this._currentFadeState = FadeState.Finished;
                if (this.EventFadeOutFinished != null)
                {
                    this.EventFadeOutFinished();
                    break;
                }
                break;
            case FadeState.FadeIn:
                if (this.fadeOut > 0f)
                {
                    this.fadeOut = Mathf.Clamp01(this.fadeOut - Time.deltaTime / this.fadeInTime);
                    break;
                }
                this._previousFadeState = FadeState.FadeIn;
                this._currentFadeState = FadeState.Finished;
                // Only a finished fade-in clears fading, so after a fade-out the sprite stays at
                // alpha 1.
                this.fading = false;
                this.blackSprite.renderer.enabled = false;
                if (this.EventFadeInFinished != null)
                {
                    this.EventFadeInFinished();
                    break;
                }
                break;
        }
        if (!this.fading)
            return;
        // White tint keeps the sprite's own colour and varies only its opacity.
        this.blackSprite.renderer.material.color = new Color(1f, 1f, 1f, this.fadeOut);
    }

    public void LateUpdate()
    {
        // Running after Update means a fade requested this frame begins animating next frame.
        if (this._currentFadeState != FadeState.Finished || this._nextFadeState == FadeState.Finished)
            return;
        this._currentFadeState = this._nextFadeState;
        this._nextFadeState = FadeState.Finished;
    }
}
