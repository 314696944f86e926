/*
 * Runs a Starting → Constructing → Finishing → Finished state machine around a
 * ConstructionEffectAnimationController, advanced in Update. SetupFromStart enters at Starting and
 * plays the enter animation; SetupFromProgress jumps straight to Constructing at a given progress.
 * UpdateTargetProgression sets the goal that smoothed progress moves toward. Subclasses override
 * SampleAtProgression and OnEnterState to move their visuals.
 */
using UnityEngine;

public class ConstructionEffectControllerBase : MonoBehaviour
{
    protected enum ConstructionState
    {
        Starting,
        Constructing,
        Finishing,
        Finished
    }

    /// <summary>
    /// Caps progress speed at 1 / minimumConstructionTime per second, so a full 0-to-1 build takes
    /// at least one second.
    /// </summary>
    const float minimumConstructionTime = 1.0f;

    public ConstructionEffectAnimationController _animationController;

    protected ConstructionState _state;
    protected float _smoothedConstructionProgress;
    protected float _targetProgress;

    void Update()
    {
        // Starting ends only once the enter animation has stopped playing.
        if (_state == ConstructionState.Starting && !_animationController.IsAnimating)
        {
            _state = ConstructionState.Constructing;
            _animationController.SetInProgress();
            OnEnterState(_state);
        }

        if (_state == ConstructionState.Constructing)
        {
            // Example: with deltaTime 0.02, moving from 0.5 to a target of 1 takes 25 frames.
            _smoothedConstructionProgress = Mathf.MoveTowards(_smoothedConstructionProgress, _targetProgress, Time.deltaTime / minimumConstructionTime);
            SampleAtProgression(_smoothedConstructionProgress);
            // MoveTowards lands exactly on its target, so this equality holds once _targetProgress
            // is 1. A target below 1 never leaves Constructing.
            if (_smoothedConstructionProgress == 1.0f)
            {
                _state = ConstructionState.Finishing;
                _animationController.PlayExitAnimation();
                OnEnterState(_state);
            }
        }

        // Finished is reached only after the reverse exit animation has stopped.
        if (_state == ConstructionState.Finishing && !_animationController.IsAnimating)
        {
            _state = ConstructionState.Finished;
            OnEnterState(_state);
        }
    }

    protected virtual void SampleAtProgression(float progression)
    {
    }

    protected virtual void OnEnterState(ConstructionState state)
    {
    }

    public void SetupFromStart(Transform constructionAnimationAnchor)
    {
        _state = ConstructionState.Starting;
        _smoothedConstructionProgress = 0.0f;
        _animationController.Setup(constructionAnimationAnchor);
        _animationController.PlayEnterAnimation();

        OnEnterState(_state);
        SampleAtProgression(_smoothedConstructionProgress);
    }

    public void SetupFromProgress(Transform constructionAnimationAnchor, float progress)
    {
        _state = ConstructionState.Constructing;
        _smoothedConstructionProgress = progress;
        _animationController.Setup(constructionAnimationAnchor);
        _animationController.SetInProgress();

        OnEnterState(_state);
        SampleAtProgression(_smoothedConstructionProgress);
    }

    public void UpdateTargetProgression(float progress)
    {
        _targetProgress = progress;
    }

    public bool IsFinished()
    {
        return _state == ConstructionState.Finished;
    }
}
