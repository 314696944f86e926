/*
 * Shows a hero's eight backpack items as draggable icons and keeps a selection frame over the
 * selected one. Init attaches a DragSlot to each slot Transform and builds icons from the cached
 * character info. After that, every query scans the slot children for an ItemIcon, so the slot
 * hierarchy itself holds the state. Update moves or hides the frame each frame and does nothing
 * until Init has set parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterContentBackpack : CharacterContentBase
{
    /// <summary>
    /// Slot anchors in display order; the icon under slot k holds character item index k + 5, and
    /// icon creation needs at least eight entries.
    /// </summary>
    public Transform[] backpackSlots;

    //--------------------------------
    //-- Functionality
    //--
    //--------------------------------

    public void Init(BaseABContent parent)
    {
        this.parent = parent;
        charType = parent.type;

        for(int i = 0; i < backpackSlots.Length; i++)
        {
            DragSlot slot = backpackSlots[i].gameObject.AddComponent<DragSlot>();
            // Backpack slots pass false and EquipSlot.Invalid with their array index, where
            // inventory slots pass true, an EquipSlot and -1.
            slot.Init(false, EquipSlot.Invalid, i, -1, itemDropEffect);
        }
        // The count is only reported; icon creation still indexes slots 0 to 7.
        if(backpackSlots.Length != 8)
        {
            Debug.LogWarning("Wrong number of dragSlots at backpack!");
        }

        CreateBackpackIcons();
    }

    public void Refresh()
    {
        foreach(Transform t in backpackSlots)
        {
            ItemIcon inv = t.GetComponentInChildren<ItemIcon>();
            if(inv != null && !CacheTeamInfo.HasItem(parent.type, inv.item))
            {
                // DestroyImmediate removes the icon at once, so a GetEmptySlotCount or
                // GetEmptySlotPosition call in the same frame already sees the slot as empty.
                DestroyImmediate(inv.gameObject);
            }
        }
    }

    public int GetEmptySlotCount()
    {
        int count = 0;
        foreach(Transform t in backpackSlots)
        {
            ItemIcon inv = t.GetComponentInChildren<ItemIcon>();
            if(inv == null)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Returns the first empty slot in array order, or null when every slot holds an icon.
    /// </summary>
    public Transform GetEmptySlotPosition()
    {
        foreach(Transform t in backpackSlots)
        {
            ItemIcon inv = t.GetComponentInChildren<ItemIcon>();
            if(inv == null)
                return t;
        }
        return null;
    }

    /// <summary>
    /// Unlike the other scans this skips null slot entries, and it returns an empty array rather
    /// than null when there are no icons.
    /// </summary>
    public override ItemIcon[] GetAllItemIcons()
    {
        List<ItemIcon> all = new List<ItemIcon>();

        foreach(Transform t in backpackSlots)
        {
            if(t != null)
            {
                ItemIcon ii = t.GetComponentInChildren<ItemIcon>();
                if(ii != null)
                {
                    all.Add(ii);
                }
            }
        }
        return all.ToArray();
    }

    //--------------------------------
    //-- Unity Stuff
    //--
    //--------------------------------

    void OnEnable()
    {
        // The frame starts hidden on enable; Update shows it again on the first frame a selected
        // item is found here.
        selectedFrame.gameObject.SetActiveRecursively(false);
    }

    void Update()
    {
        if(parent == null)
            return;

        Transform pos = GetSelectedItemTransform();
        if(pos != null)
        {
            selectedFrame.gameObject.SetActiveRecursively(true);
            selectedFrame.transform.position = pos.position + Vector3.back * 0.2f;
        }
        else
        {
            selectedFrame.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Matches on item _id against the parent's selected item and returns the first matching icon,
    /// or null when nothing is selected or the item is not in the backpack.
    /// </summary>
    public ItemIcon GetSelectedItemIcon()
    {
        if(parent.GetSelectedItem != null)
        {
            foreach(Transform t in backpackSlots)
            {
                ItemIcon inv = t.GetComponentInChildren<ItemIcon>();
                if(inv != null && inv.item._id == parent.GetSelectedItem._id)
                {
                    return inv;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same _id match, but the scan keeps going, so if several slots match, the last one is
    /// returned.
    /// </summary>
    public Transform GetSelectedItemTransform()
    {
        Transform t = null;
        if(parent.GetSelectedItem != null)
        {
            foreach(Transform backpackSlot in backpackSlots)
            {
                ItemIcon inv = backpackSlot.GetComponentInChildren<ItemIcon>();
                if(inv != null && inv.item._id == parent.GetSelectedItem._id)
                {
                    t = backpackSlot;
                }
            }
        }
        return t;
    }

    private void CreateBackpackIcons()
    {
        SchemaCharacter.InternalCharInfo inv = CacheTeamInfo.GetCharInfo(charType);

        // Character item indices 5 to 12 make up the backpack; null items are skipped and leave
        // their slot free.
        for(int i = 5; i <= 12; i++)
        {
            Item item = inv.GetItem(i);

            if(item != null)
            {
                CreateBackpackIcon(item, i);
            }
        }
    }

    //--------------------------------
    //-- Overrides
    //--
    //--------------------------------

    public void CreateBackpackIcon(Item item, int slot)
    {
        // Example: item index 5 goes to backpackSlots[0] and index 12 to backpackSlots[7].
        slot = slot - 5; // adjust for Backpack slots

        GameObject iconGO = parent.inventory.itemIconBank.GetIconForItem(item, charType, true, true);

        ItemIcon icon = new GameObject( ("ItemIcon") ).AddComponent<ItemIcon>();
        icon.Init( iconGO, backpackSlots[slot], parent, false, slot, -1, item, GetComponent<PlayerInventory>());
    }
}
