/*
 * Raises a new floor into place. Each sample moves the floor up from its initial position by
 * progression × height and keeps an optional top-floor sprite one height above it, nudged 0.01
 * toward negative z. Finishing and Finished snap both to the final position. Each setup overload
 * stores its parameters, runs the base setup, then puts the floor back at its initial position and
 * unparents this controller.
 */
using UnityEngine;

public class ConstructionEffectControllerFloor : ConstructionEffectControllerBase
{
    protected GameObject _floor;
    protected PackedSprite _topFloor;
    protected Vector3 _initialPosition;
    protected float _height;
    protected float _topFloorOffset;
    protected Vector3 _finalPosition;

    public void SetupFromStart(Transform constructionAnimationAnchor, GameObject floor, PackedSprite topFloor, Vector3 initialPosition, float height, float topFloorOffset, Vector3 finalPosition)
    {
        _floor = floor;
        _topFloor = topFloor;
        _initialPosition = initialPosition;
        _height = height;
        _topFloorOffset = topFloorOffset;
        _finalPosition = finalPosition;

        SetupFromStart(constructionAnimationAnchor);

        // Overrides the position the base setup just sampled, so the floor stays at its initial
        // position until Update samples again in Constructing.
        floor.transform.localPosition = initialPosition;
        // Detaches this controller from the anchor that Setup parented it to. Unity keeps its
        // world position.
        transform.parent = null;
    }

    public void SetupFromProgress(Transform constructionAnimationAnchor, float progress, GameObject floor, PackedSprite topFloor, Vector3 initialPosition, float height, float topFloorOffset, Vector3 finalPosition)
    {
        _floor = floor;
        _topFloor = topFloor;
        _initialPosition = initialPosition;
        _height = height;
        _topFloorOffset = topFloorOffset;
        _finalPosition = finalPosition;

        SetupFromProgress(constructionAnimationAnchor, progress);

        floor.transform.localPosition = initialPosition;
        transform.parent = null;
    }

    protected override void SampleAtProgression(float progression)
    {
        base.SampleAtProgression(progression);
        // Example: initial (0,2,0), height 3 and progression 0.5 put the floor at (0,3.5,0) and
        // the top floor at (0,6.5,-0.01).
        Vector3 floorPosition = _initialPosition + progression*_height*Vector3.up;
        _floor.transform.localPosition = floorPosition;
        if (_topFloor != null)
        {
            _topFloor.transform.localPosition = floorPosition + _height*Vector3.up + (-0.01f)*Vector3.forward;
        }
    }

    protected override void OnEnterState(ConstructionState state)
    {
        base.OnEnterState(state);

        switch (state)
        {
            case ConstructionState.Starting:
                break;

            case ConstructionState.Constructing:
                // The floor is activated only on entering Constructing. During Starting, its
                // active state is left as the caller set it.
                _floor.SetActiveRecursively(true);
                break;

            case ConstructionState.Finishing:
                _floor.transform.localPosition = _finalPosition;
                if (_topFloor != null)
                {
                    _topFloor.transform.localPosition = _finalPosition + _height * Vector3.up + (-0.01f) * Vector3.forward;
                }
                break;

            case ConstructionState.Finished:
                _floor.transform.localPosition = _finalPosition;
                if (_topFloor != null)
                {
                    _topFloor.transform.localPosition = _finalPosition + _height * Vector3.up + (-0.01f) * Vector3.forward;
                }
                break;
        }
    }
}
