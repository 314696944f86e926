// Stand-in for EZ GUI: the delegate types its controls take, and the press that a start or a test gives a control
// in place of a finger (nothing is drawn, so there is no touch to hit-test).
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate string EZValidationDelegate(UITextField field, string text, ref int insertionPoint);

public static class EZInput
{
    // A press and release on the control: PRESS then TAP, each going through the control's OnInput,
    // unless the UIManager has input locked.
    public static void SimulatePress(this IUIObject control)
    {
        if (UIManager.instance != null && UIManager.instance.inputLocked)
        {
            return;
        }
        Send(control, POINTER_INFO.INPUT_EVENT.PRESS);
        Send(control, POINTER_INFO.INPUT_EVENT.TAP);
    }

    internal static void Send(IUIObject control, POINTER_INFO.INPUT_EVENT evt)
    {
        Vector3 pos = control.gameObject.transform.position;
        POINTER_INFO ptr = new POINTER_INFO();
        ptr.evt = evt;
        ptr.targetObj = control;
        ptr.ray = new Ray(pos - Vector3.forward * 1000f, Vector3.forward);
        control.OnInput(ref ptr);
    }

    // Calls the control's methodToInvoke on its scriptWithMethodToInvoke by name, as a message.
    internal static void Invoke(MonoBehaviour script, string method)
    {
        if (script != null && !string.IsNullOrEmpty(method))
        {
            Engine.Call(script, method, null, true);
        }
    }
}
