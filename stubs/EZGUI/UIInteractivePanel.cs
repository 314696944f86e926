// Stand-in for EZ GUI (UIInteractivePanel): a panel that passes the pointer events it gets to its input delegate.
using UnityEngine;

public class UIInteractivePanel : MonoBehaviour, IUIObject
{
    private EZInputDelegate inputDelegate;

    public void SetInputDelegate(EZInputDelegate del)
    {
        this.inputDelegate = del;
    }

    public void OnInput(ref POINTER_INFO ptr)
    {
        if (this.inputDelegate != null)
        {
            this.inputDelegate(ref ptr);
        }
    }
}
