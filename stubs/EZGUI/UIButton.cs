// Stand-in for EZ GUI (UIButton): a pressable control with a label, a control state shown through its
// sprite states and layers, input delegates, a method to invoke by name, and dragging.
// Pointer events come through OnInput; EZInput.SimulatePress sends a press and release.
using UnityEngine;

public class UIButton : AutoSpriteBase, IUIObject
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }
    public enum BUTTONS_STATES { STATE_UP = 0, STATE_SELECTED = 2 }

    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
    public SpriteText spriteText;
    public SpriteRoot[] layers = new SpriteRoot[0];
    public bool IsDraggable;
    public bool UseDefaultCancelDragAnim = true;
    public bool DropHandled;
    protected string text = "";
    protected CONTROL_STATE state;
    protected EZInputDelegate inputDelegate;
    protected bool dragging;

    public CONTROL_STATE controlState
    {
        get { return this.state; }
    }

    public bool controlIsEnabled
    {
        get { return this.state != CONTROL_STATE.DISABLED; }
        set
        {
            if (value != this.controlIsEnabled)
            {
                this.SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
            }
        }
    }

    public string Text
    {
        get { return this.spriteText != null ? this.spriteText.Text : this.text; }
        set
        {
            this.text = value;
            if (this.spriteText != null)
            {
                this.spriteText.Text = value;
            }
        }
    }

    public int GetStateIndex(string stateName)
    {
        return System.Array.IndexOf(System.Enum.GetNames(typeof(CONTROL_STATE)), stateName);
    }

    // The control state shows on the button and on each layer as the sprite state of the same index.
    protected void SetControlState(CONTROL_STATE s)
    {
        this.state = s;
        this.SetState((int)s);
        foreach (SpriteRoot layer in this.layers)
        {
            if (layer != null)
            {
                layer.SetState((int)s);
            }
        }
    }

    public void SetInputDelegate(EZInputDelegate del)
    {
        this.inputDelegate = del;
    }

    public void AddInputDelegate(EZInputDelegate del)
    {
        this.inputDelegate += del;
    }

    public void RemoveInputDelegate(EZInputDelegate del)
    {
        this.inputDelegate -= del;
    }

    public virtual void OnInput(ref POINTER_INFO ptr)
    {
        if (!this.controlIsEnabled)
        {
            return;
        }
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                this.SetControlState(CONTROL_STATE.ACTIVE);
                break;
            case POINTER_INFO.INPUT_EVENT.DRAG:
                if (this.IsDraggable && !this.dragging)
                {
                    this.dragging = true;
                    this.DropHandled = false;
                    this.SendDragDrop(EZDragDropEvent.Begin);
                }
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                this.SetControlState(CONTROL_STATE.NORMAL);
                this.CancelDrag();
                break;
        }
        if (this.inputDelegate != null)
        {
            this.inputDelegate(ref ptr);
        }
        if (ptr.evt == this.whenToInvoke)
        {
            EZInput.Invoke(this.scriptWithMethodToInvoke, this.methodToInvoke);
        }
    }

    // A drag ends by cancelling: the object's scripts hear CancelDone (where they look for a drop target),
    // then Cancelled once it is back in place.
    public void CancelDrag()
    {
        if (this.dragging)
        {
            this.dragging = false;
            this.SendDragDrop(EZDragDropEvent.CancelDone);
            this.SendDragDrop(EZDragDropEvent.Cancelled);
        }
    }

    private void SendDragDrop(EZDragDropEvent evt)
    {
        this.gameObject.SendMessage("OnEZDragDrop", new EZDragDropParams(evt, this), SendMessageOptions.DontRequireReceiver);
    }
}
