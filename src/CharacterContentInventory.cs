/*
 * Shows a hero's five equipped items as draggable icons, highlights the selected one and plays a
 * random character sound at intervals. Init tags slot i with EquipSlot i and creates icons for
 * item indices 0 to 4, so array position, equip slot and item index line up. Each Update moves or
 * hides the selection frame and counts the sound timer down. It does nothing until Init has set
 * parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterContentInventory : CharacterContentBase
{
    /// <summary>
    /// Init binds index i to (EquipSlot)i; icon creation needs at least five entries.
    /// </summary>
    public Transform[] inventorySlots;

    /// <summary>
    /// Seconds until the next character sound. It is reset to a random value between the two bounds
    /// on enable, on Refresh and after each sound.
    /// </summary>
    private float soundTimer; 
    public float randomCharSoundIntervalMin = 30.0f;
    public float randomCharSoundIntervalMax = 50.0f;

    //--------------------------------
    //-- Functionality
    //--
    //--------------------------------

    public void Init(BaseABContent parent)
    {
        this.parent = parent;
        charType = parent.type;

        for(int i = 0; i < inventorySlots.Length; i++)
        {
            DragSlot slot = inventorySlots[i].gameObject.AddComponent<DragSlot>();
            // Equipment slots pass true and the cast index as their EquipSlot, with -1 where
            // backpack slots pass their index.
            slot.Init(true, (EquipSlot)i, -1, -1, itemDropEffect);
        }

        CreateInventoryIcons();
    }

    public void Refresh()
    {
        foreach(Transform t in inventorySlots)
        {
            ItemIcon inv = t.GetComponentInChildren<ItemIcon>();
            if(inv != null)
            {
                if(!CacheTeamInfo.HasItem(parent.type, inv.item))
                {
                    // Destroy is deferred to the end of the frame, so scans still find the icon
                    // until then, unlike the backpack's DestroyImmediate.
                    Destroy(inv.gameObject);
                }
            }
        }

        // Refresh also postpones the next character sound.
        soundTimer = Random.Range(randomCharSoundIntervalMin, randomCharSoundIntervalMax);
    }

    //--------------------------------
    //-- Unity Stuff
    //--
    //--------------------------------

    void OnEnable()
    {
        selectedFrame.gameObject.SetActiveRecursively(false);
        soundTimer = Random.Range(randomCharSoundIntervalMin, randomCharSoundIntervalMax);
    }

    void Update()
    {
        if(parent == null)
            return;

        Transform t = null;
        if(parent.GetSelectedItem != null)
        {
            foreach(Transform inventorySlot in inventorySlots)
            {
                ItemIcon inv = inventorySlot.GetComponentInChildren<ItemIcon>();
                // If several slots match the selected item's _id, the last one wins.
                if(inv != null && inv.item._id == parent.GetSelectedItem._id)
                {
                    t = inventorySlot;
                }
            }
        }

        if(t != null)
        {
            selectedFrame.gameObject.SetActiveRecursively(true);
            // The frame sits 0.2 units along negative z from the matched slot.
            selectedFrame.transform.position = t.position + Vector3.back * 0.2f;
        }
        else
        {
            selectedFrame.gameObject.SetActiveRecursively(false);
        }

        soundTimer -= Time.deltaTime;
        // Example: with bounds 30 and 50, the sound plays once every 30 to 50 seconds while
        // enabled; the timer is rerolled before playing.
        if(soundTimer < 0.0f)
        {
            soundTimer = Random.Range(randomCharSoundIntervalMin, randomCharSoundIntervalMax);
            SoundManager.Instance.PlaySoundEffect(MenuPrefabBank.Instance.GetCharSelectionSound(charType));
        }
    }

    private void CreateInventoryIcons()
    {
        Inventory inv = CacheTeamInfo.GetInventoryForHero(charType);

        // handle the equipped items
        for(int i = 0; i < 5; i++)
        {
            // A null item means that equipment slot is empty and gets no icon.
            Item item = inv.items[i];
            if(item != null)
            {
                CreateInventoryIcon(item, i);
            }
        }
    }

    private void CreateInventoryIcon(Item item, int index)
    {
        GameObject iconGO = parent.inventory.itemIconBank.GetIconForItem(item, charType, true, true);

        ItemIcon icon = new GameObject( ("ItemIcon") ).AddComponent<ItemIcon>();
        icon.Init( iconGO, inventorySlots[index], parent, true, -1, -1, item, GetComponent<PlayerInventory>());
    }

    /// <summary>
    /// Finds the slot whose DragSlot carries the given equip slot. Unlike GetDragSlotFromEquipSlot,
    /// it expects every slot to already have a DragSlot, so it must run after Init.
    /// </summary>
    private Transform SlotPosition(EquipSlot slot)
    {
        foreach(Transform t in inventorySlots)
        {
            if(t.GetComponent<DragSlot>().equipSlot == slot)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when no slot carries that EquipSlot, or when the slots have no DragSlot yet.
    /// </summary>
    public DragSlot GetDragSlotFromEquipSlot(EquipSlot slot)
    {
        foreach(Transform t in inventorySlots)
        {
            DragSlot ds = t.GetComponent<DragSlot>();
            if(ds != null && ds.equipSlot == slot)
            {
                return ds;
            }
        }
        return null;
    }

    //--------------------------------
    //-- Overrides
    //--
    //--------------------------------

    public override ItemIcon[] GetAllItemIcons()
    {
        List<ItemIcon> all = new List<ItemIcon>();

        foreach(Transform t in inventorySlots)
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
}
