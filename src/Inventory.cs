using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class Inventory
{
    public const int capacity = 5;

    public Item[] items;

    public Inventory()
    {
        //starting hero inventory
        this.items = new Item[capacity];
        for (int i = 0; i < capacity; i++)
        {
            items[i] = null;
        }
    }
    public Inventory(Item[] items)
    {
        // The caller's array is kept as is, so later writes go into it. Slot properties read
        // indices 0 to 4, so a shorter array throws when read.
        this.items = items;
    }

    //public properties for vitals
    public Item Helm { get { return this.items[2]; } }
    public Item Armor { get { return this.items[1]; } }
    public Item Weapon { get { return this.items[0]; } }

    //public properties for other equip slots
    public Item Accessory { get { return this.items[3]; } }
    /// <summary>
    /// Index 4 counts as the sidearm only when the stored item's own slot is Sidearm. Any other
    /// item there reads as empty here, so stat totals, passive setup and set checks skip it.
    /// </summary>
    public Item Sidearm {
        get {
            Item item = this.items[4];
            if (item == null)
                return null;

            //sidearm cannot be a non sidearm type item 
            if (item.slot == EquipSlot.Sidearm)
                return item;

            return null;
        }
    }

    //public properties for the tiers of the equipped items
    public int HelmTier { get { return this.Helm != null ? this.Helm.tierIndex : -1; } }
    public int ArmorTier { get { return this.Armor != null ? this.Armor.tierIndex : -1; } }
    public int WeaponTier { get { return this.Weapon != null ? this.Weapon.tierIndex : -1; } }

    /// <summary>
    /// Returns the first item in array order whose slot matches and which has at least one passive
    /// skill descriptor. An equipped item with no passives gives null.
    /// </summary>
    public Item GetSlot(EquipSlot slot)
    {
        return Array.Find(this.items, x => {
            return (x != null && x.slot == slot && x.passiveSkillDescriptors != null && x.passiveSkillDescriptors.Length > 0);
        });
    }
    /// <summary>
    /// Creates dummy items at each equip slot. Helpful for quick generation of hero of a certain tier.
    /// </summary>
    /// <param name="tier"></param>
    public void CreateDummyItems(int tier)
    {
        // This replaces the whole array, so every equipped item is dropped, including an array
        // handed in through the constructor.
        this.items = new Item[capacity];
        for (int i = 0; i < capacity; i++)
        {
            // This takes the enum value i to be array index i, the same mapping SetItemAtSlot uses
            // and the slot properties read back.
            items[i] = new Item(String.Empty, (EquipSlot)i, tier);
        }
    }

    /// <summary>
    /// Calculates a StatSet from the current items in this inventory.
    /// </summary>
    /// <returns></returns>
    public StatSet GetBaseStats()
    {
        return Inventory.GetBaseStatsWithItems(new Item[] { Helm, Armor, this.Weapon, Accessory, Sidearm });
    }

    public static StatSet GetBaseStatsWithItems(Item[] items)
    {
        StatSet statSet = new StatSet();
        foreach (var item in items)
        {
            if (item != null)
            {
                statSet += item.statSet;
            }
        }
        return statSet;
    }

    public StatSetModification GetBonusStats()
    {
        return Inventory.GetBonusStatsWithItems(new Item[] { Helm, Armor, this.Weapon, Accessory, Sidearm });
    }

    public static StatSetModification GetBonusStatsWithItems(Item[] items)
    {
        StatSetModification statSet = new StatSetModification();
        foreach (var item in items)
        {
            if (item != null && item.passiveSkillDescriptors != null)
            {
                statSet += item.MultipliersFromPassiveSkills;
            }
        }
        return statSet;
    }

    /// <summary>
    /// For getting a specific slot of the inventory.
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public Item GetItemAtSlot(EquipSlot slot)
    {
        switch (slot)
        {
            case EquipSlot.Helm:
                return Helm;
            case EquipSlot.Armor:
                return Armor;
            case EquipSlot.Weapon:
                return this.Weapon;
            case EquipSlot.Accessory:
                return Accessory;
            case EquipSlot.Sidearm:
                return Sidearm;
            default:
                return null;
        }
    }

    /// <summary>
    /// For setting the item at an index of the inventory's items array.
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="item"></param>
    public void SetItem(int slot, Item item)
    {
        // Neither the index nor the item's slot is checked here. A non-sidearm item stored at
        // index 4 stays hidden behind Sidearm.
        this.items[slot] = item;
    }

    /// <summary>
    /// For setting a specific item slot.
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="item"></param>
    public void SetItemAtSlot(EquipSlot slot, Item item)
    {
        int slotInt = (int)slot;
        if (slotInt < capacity)
            this.items[slotInt] = item;
        else
        {
            Debug.LogError("Invalid slot " + slotInt);
        }
    }

    /// <summary>
    /// Valid only when inventory items have had their stats set.
    /// </summary>
    public void SetInventoryStats()
    {
        Item[] items = new Item[] { Helm, Armor, this.Weapon, Accessory, Sidearm };
        foreach (var item in items)
        {
            // Items whose statSet is null are skipped and get no passive-skill stats.
            if (item != null && item.statSet != null)
            {
                item.SetStatsFromPassiveSkills();
            }
        }
    }

    /// <summary>
    /// Is the specified itemId currently stored in the items array?
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns>true if the item is in the items array</returns>
    public Boolean HasItem(string itemId)
    {
        return Array.Exists<Item>(this.items, i => i != null && i._id == itemId);
    }

    /// <summary>
    /// Returns a mask of the equip slots holding items from the specified set.
    /// </summary>
    /// <param name="itemSet"></param>
    /// <returns></returns>
    public EquipSlotMask GetEquippedItemsFromSet(ItemSet itemSet)
    {
        EquipSlotMask slotMask = EquipSlotMask.None;
        // Only items with SetPart rarity count, even if their setName matches.
        if (this.Weapon != null && this.Weapon.rarity == ItemRarity.SetPart && this.Weapon.setName == itemSet)
        {
            slotMask |= EquipSlotMask.Weapon;
        }
        if (Armor != null && Armor.rarity == ItemRarity.SetPart && Armor.setName == itemSet)
        {
            slotMask |= EquipSlotMask.Armor;
        }
        if (Helm != null && Helm.rarity == ItemRarity.SetPart && Helm.setName == itemSet)
        {
            slotMask |= EquipSlotMask.Helm;
        }
        if (Accessory != null && Accessory.rarity == ItemRarity.SetPart && Accessory.setName == itemSet)
        {
            slotMask |= EquipSlotMask.Accessory;
        }
        if (Sidearm != null && Sidearm.rarity == ItemRarity.SetPart && Sidearm.setName == itemSet)
        {
            slotMask |= EquipSlotMask.Sidearm;
        }
        return slotMask;
    }

}
