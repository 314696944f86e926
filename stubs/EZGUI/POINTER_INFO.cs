// Stand-in for EZ GUI (POINTER_INFO): one pointer event as the controls' input delegates receive it.
using UnityEngine;

public struct POINTER_INFO
{
    // BEGAN is the press (the first event of a touch): the game's input tracking reports only PRESS there.
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, RELEASE_OUTSIDE, DRAG, NO_MOVEMENT, BEGAN = PRESS }

    public INPUT_EVENT evt;
    public int id;
    public Vector3 devicePos;
    public Vector3 inputDelta;
    public Ray ray;
    public IUIObject targetObj;
}
