// Stand-in for EZ GUI (EZDragDropEvent, EZDragDropParams): what a draggable control sends as OnEZDragDrop.
public enum EZDragDropEvent { Begin, Cancelled, CancelDone }

public struct EZDragDropParams
{
    public EZDragDropEvent evt;
    public UIButton dragObj;

    public EZDragDropParams(EZDragDropEvent evt, UIButton dragObj)
    {
        this.evt = evt;
        this.dragObj = dragObj;
    }
}
