using UnityEngine;

/// <summary>
/// Blacksmith skill info
/// </summary>
public class BlacksmithSkill
{
    public int level;
    public float xpRatio;
    public EquipSlot slot;

    public BlacksmithSkill(int level, float xpRatio, EquipSlot slot)
    {
        this.level = level;
        this.xpRatio = xpRatio;
        this.slot = slot;
    }

    /// <summary>
    /// Gets the name of the blacksmith based on the slot its associated with
    /// </summary>
    public string GetName()
    {
        switch(this.slot)
        {
            case EquipSlot.Accessory:
                return "Jewelcrafter";

            case EquipSlot.Armor:
                return "Armorsmith";
    
            case EquipSlot.Helm:
                return "Helmsmith";
           
            case EquipSlot.Weapon:
                return "Weaponsmith";
           
            case EquipSlot.Sidearm:
                return "Sidearmcrafter";
              
            // An unexpected slot logs an error but still returns a generic name, so callers always
            // get a non-null string.
            default:
                Debug.LogError("Invalid Slot for Item");
                    return "Blacksmith";
        }
    }
}
