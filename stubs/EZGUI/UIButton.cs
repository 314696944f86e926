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
    private Vector3 dragStart;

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

    // EZ GUI touches a control through a box collider of its size, which it adds where the control has none; here a
    // draggable control gets one (a drop switches it off and on), the others are hit by the host.
    public override void SetSize(float width, float height)
    {
        base.SetSize(width, height);
        if (this.IsDraggable)
        {
            BoxCollider box = this.GetComponent<BoxCollider>() ?? this.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(width, height, 0f);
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
                    this.dragStart = this.transform.localPosition;
                    this.SendDragDrop(EZDragDropEvent.Begin);
                }
                if (this.dragging)
                {
                    // The control follows the finger, at its own depth.
                    this.transform.position = ptr.ray.GetPoint((this.transform.position.z - ptr.ray.origin.z) / ptr.ray.direction.z);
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
    // then Cancelled once it is back where the drag began.
    public void CancelDrag()
    {
        if (this.dragging)
        {
            this.dragging = false;
            this.SendDragDrop(EZDragDropEvent.CancelDone);
            this.transform.localPosition = this.dragStart;
            this.SendDragDrop(EZDragDropEvent.Cancelled);
        }
    }

    private void SendDragDrop(EZDragDropEvent evt)
    {
        this.gameObject.SendMessage("OnEZDragDrop", new EZDragDropParams(evt, this), SendMessageOptions.DontRequireReceiver);
    }
}
