// Slot index to for placing the item in an equip window
public enum EquipSlot : int
{
    Weapon = 0,
    Armor,
    Helm,
    Accessory,
    Sidearm,

    Number,

    Invalid
}

/// <summary>
/// Each bit is 1 shifted by the slot index, e.g. Helm = 1 &lt;&lt; 2 = 4.
/// </summary>
public enum EquipSlotMask
{
    None        = 0,
    Weapon      = 1 << (int)EquipSlot.Weapon,
    Armor       = 1 << (int)EquipSlot.Armor,
    Helm        = 1 << (int)EquipSlot.Helm,
    Accessory   = 1 << (int)EquipSlot.Accessory,
    Sidearm     = 1 << (int)EquipSlot.Sidearm
}
