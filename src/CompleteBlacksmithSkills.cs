/*
 * Gathers one BlacksmithSkill per equipment slot from a slot-keyed dictionary and returns them
 * again by slot through FromSlot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompleteBlacksmithSkills
{
    public BlacksmithSkill weaponsmith;
    public BlacksmithSkill armorsmith;
    public BlacksmithSkill helmsmith;
    public BlacksmithSkill jewelcrafter;
    public BlacksmithSkill sidearmcrafter;

    /// <summary>
    /// init a CompleteBlacksmithSkills with the Dictionary containing all blacksmmiths info (level, exp and slot)
    /// </summary>
    public CompleteBlacksmithSkills(Dictionary<EquipSlot, BlacksmithSkill> skills)
    {
        // The lookups are chained with &&, so they short-circuit. After the first missing slot,
        // later TryGetValue calls are skipped and their fields stay null. For example, if Helm is
        // missing, the jewelcrafter and armorsmith are set, while the helmsmith, weaponsmith and
        // sidearmcrafter all end up null. A null dictionary throws on the first call.
        bool success = true;

        success = success && skills.TryGetValue(EquipSlot.Accessory, out this.jewelcrafter);
        success = success && skills.TryGetValue(EquipSlot.Armor, out this.armorsmith);
        success = success && skills.TryGetValue(EquipSlot.Helm, out this.helmsmith);
        success = success && skills.TryGetValue(EquipSlot.Weapon, out this.weaponsmith);
        success = success && skills.TryGetValue(EquipSlot.Sidearm, out this.sidearmcrafter);
         
        // A failure is only logged. The object is still built, with null fields for the missing
        // slots.
        if (!success)
        {
            Debug.LogError("Error creating complete blacksmith infos");
        }

    }

    /// <summary>
    /// returns the blacksmith assiciated to the given slot (will be access based on type)
    /// </summary>
    public BlacksmithSkill FromSlot(EquipSlot slot)
    {
        // Returns null for any slot outside the five, and also for any slot whose lookup failed or
        // was skipped in the constructor.
        switch(slot)
        {
            case EquipSlot.Accessory:
                return this.jewelcrafter;

            case EquipSlot.Armor:
                return this.armorsmith;

            case EquipSlot.Helm:
                return this.helmsmith;

            case EquipSlot.Weapon:
                return this.weaponsmith;
         
            case EquipSlot.Sidearm:
                return this.sidearmcrafter;

            default:
                return null;
        }

    }

}
