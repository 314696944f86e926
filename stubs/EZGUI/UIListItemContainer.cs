// Stand-in for EZ GUI (UIListItemContainer): a list entry made of several child controls, and the clipping
// rectangle that hides the children outside it (nothing is drawn, so hiding is turning their renderers off).
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
    internal UIScrollList list;
    private readonly List<Component> children = new List<Component>();
    private Transform clipSpace;
    private Rect clipRect;
    private bool clipped;

    // Pointer events on the container go to the list that holds it.
    public void OnInput(ref POINTER_INFO ptr)
    {
        if (this.list != null)
        {
            this.list.OnInput(ref ptr);
        }
    }

    // Collects the sprites and labels under the container, in hierarchy order.
    public void ScanChildren()
    {
        this.children.Clear();
        this.children.AddRange(this.GetComponentsInChildren<SpriteRoot>(true));
        this.children.AddRange(this.GetComponentsInChildren<SpriteText>(true));
        this.UpdateClippingRect();
    }

    // The clipping rectangle, in the given transform's space, runs from the top corners down to the given height.
    public void ApplyClippingRectHeight(Transform space, Vector3 topLeft, Vector3 topRight, Vector3 bottomLeft, float height)
    {
        this.clipSpace = space;
        this.clipRect = new Rect(topLeft.x, height, topRight.x - topLeft.x, topLeft.y - height);
        this.clipped = true;
        this.UpdateClippingRect();
    }

    public void UpdateClippingRect()
    {
        if (!this.clipped)
        {
            return;
        }
        foreach (Component c in this.children)
        {
            Renderer r = c != null ? c.GetComponent<Renderer>() : null;
            if (r != null)
            {
                Vector3 p = this.clipSpace.InverseTransformPoint(c.transform.position);
                r.enabled = this.clipRect.Contains(new Vector2(p.x, p.y));
            }
        }
    }
}
