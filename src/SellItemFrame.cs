/*
 * Marks one item icon for sale: parented onto the icon slightly in front of it, remembering its
 * item, with the counter hidden until SetCounter shows a number.
 */
using UnityEngine;

public class SellItemFrame : MonoBehaviour
{
    [SerializeField]
    private GameObject _counter;

    [SerializeField]
    private SpriteText _counterLabel;

    public Item Item { get; private set; }

    public void Awake()
    {
        _counter.SetActiveRecursively(false);
    }

    public void Init(ItemIcon itemIcon)
    {
        Hierarchy.ParentToAndResetLocals(this.transform, itemIcon.transform);
        Hierarchy.LocalPositionZ(this.transform, -0.1f);

        Item = itemIcon.item;
    }

    public void SetCounter(int count)
    {
        _counterLabel.Text = count.ToString();
        _counter.SetActiveRecursively(true);
    }
}
