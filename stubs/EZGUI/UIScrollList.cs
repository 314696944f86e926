// Stand-in for EZ GUI (UIScrollList): the items of a scrolling list in order, the scroll position (0 at the
// first item, 1 at the last), timed scrolling to an item on the engine's clock with its snap delegates, and
// input delegates. Items are stacked downward under the list by their heights, shifted by the scroll.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
    public delegate void ItemSnappedDelegate(IUIListObject item);

    public Vector2 viewableArea;
    public bool controlIsEnabled = true;
    private readonly List<IUIListObject> items = new List<IUIListObject>();
    private float scrollPos;
    private EZInputDelegate inputDelegate;
    private ItemSnappedDelegate itemSnapped;
    private ItemSnappedDelegate itemSnapFinished;
    private IUIListObject snapItem;
    private float snapFrom, snapTo, snapStart, snapTime;

    public int Count
    {
        get { return this.items.Count; }
    }

    public float ScrollPosition
    {
        get { return this.scrollPos; }
        set
        {
            this.scrollPos = Mathf.Clamp01(value);
            this.RepositionItems();
        }
    }

    public bool IsAnimating
    {
        get { return this.snapItem != null; }
    }

    public IUIListObject GetItem(int index)
    {
        return this.items[index];
    }

    public int FindItemIndex(IUIListObject item)
    {
        return this.items.IndexOf(item);
    }

    public void AddItem(GameObject go)
    {
        this.AddItem((IUIListObject)go.GetComponent(typeof(IUIListObject)));
    }

    public void AddItem(IUIListObject item)
    {
        this.InsertItem(item, this.items.Count);
    }

    /// <summary>
    /// The doEasing argument is ignored in this stub, here and in RemoveItem: items jump straight
    /// to their new places, where EZ GUI can ease them there.
    /// </summary>
    public void InsertItem(IUIListObject item, int index, bool doEasing = false)
    {
        this.items.Insert(index, item);
        this.SetList(item, this);
        item.gameObject.transform.parent = this.transform;
        this.RepositionItems();
    }

    public void RemoveItem(int index, bool destroy)
    {
        this.RemoveItem(this.items[index], destroy);
    }

    public void RemoveItem(IUIListObject item, bool destroy, bool doEasing = false)
    {
        if (this.items.Remove(item))
        {
            this.SetList(item, null);
            if (destroy)
            {
                Object.Destroy(item.gameObject);
            }
            this.RepositionItems();
        }
    }

    public void ClearList(bool destroy)
    {
        while (this.items.Count > 0)
        {
            this.RemoveItem(this.items.Count - 1, destroy);
        }
        this.scrollPos = 0f;
    }

    private void SetList(IUIListObject item, UIScrollList list)
    {
        if (item is UIListItem)
        {
            ((UIListItem)item).list = list;
        }
        else if (item is UIListItemContainer)
        {
            ((UIListItemContainer)item).list = list;
        }
    }

    // Scrolls so the item is current, over scrollTime seconds (at once for 0), then reports it snapped.
    public void ScrollToItem(IUIListObject item, float scrollTime)
    {
        int index = this.items.IndexOf(item);
        if (index < 0)
        {
            return;
        }
        this.snapItem = item;
        this.snapFrom = this.scrollPos;
        this.snapTo = this.items.Count > 1 ? (float)index / (this.items.Count - 1) : 0f;
        this.snapStart = Time.time;
        this.snapTime = scrollTime;
        if (this.itemSnapped != null)
        {
            this.itemSnapped(item);
        }
        if (scrollTime <= 0f)
        {
            this.LateUpdate();
        }
    }

    public void LateUpdate()
    {
        if (this.snapItem == null)
        {
            return;
        }
        float t = this.snapTime > 0f ? Mathf.Clamp01((Time.time - this.snapStart) / this.snapTime) : 1f;
        this.ScrollPosition = Mathf.Lerp(this.snapFrom, this.snapTo, t);
        if (t >= 1f)
        {
            IUIListObject item = this.snapItem;
            this.snapItem = null;
            if (this.itemSnapFinished != null)
            {
                this.itemSnapFinished(item);
            }
        }
    }

    public void RepositionItems()
    {
        float total = 0f;
        foreach (IUIListObject item in this.items)
        {
            total += this.ItemHeight(item);
        }
        float y = this.scrollPos * Mathf.Max(0f, total - this.viewableArea.y);
        foreach (IUIListObject item in this.items)
        {
            item.gameObject.transform.localPosition = new Vector3(0f, y, 0f);
            y -= this.ItemHeight(item);
        }
    }

    /// <summary>
    /// Only a SpriteRoot item has a height in this stub, so a UIListItemContainer counts as zero
    /// and the next item lands on top of it, unlike EZ GUI, which measures a container by the
    /// extents of its children.
    /// </summary>
    private float ItemHeight(IUIListObject item)
    {
        SpriteRoot sprite = item as SpriteRoot;
        return sprite != null ? sprite.height : 0f;
    }

    public void AddItemSnappedDelegate(ItemSnappedDelegate del)
    {
        this.itemSnapped += del;
    }

    public void AddItemSnapFinishedDelegate(ItemSnappedDelegate del)
    {
        this.itemSnapFinished += del;
    }

    public void AddInputDelegate(EZInputDelegate del)
    {
        this.inputDelegate += del;
    }

    public void OnInput(ref POINTER_INFO ptr)
    {
        if (this.controlIsEnabled && this.inputDelegate != null)
        {
            this.inputDelegate(ref ptr);
        }
    }
}
