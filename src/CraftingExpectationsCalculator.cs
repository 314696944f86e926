/*
 * Precomputes, for every base hero, every equipment slot and both gold and silver crafting, the
 * ranges a player can expect from a crafted item. Each entry reads the hero's level from
 * CacheTeamInfo and the Blacksmith building's level from CacheHomeCastle, then takes the base
 * values from TBTable.Info.Crafting. The lower bound combines the worst quality's bonus, the
 * building bonus and the downward variation. The upper bound combines the best quality's bonus,
 * the building bonus and the upward variation. Cost and mastery text are filled last.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CraftingExpectationsCalculator
{
    /// <summary>
    /// Quality keys into the Chances tables that bound the range for silver crafting.
    /// </summary>
    const string WORST_SILVER_QUALITY = "common";
    const string BEST_SILVER_QUALITY = "arcane";

    /// <summary>
    /// Quality keys that bound the range for gold crafting.
    /// </summary>
    const string WORST_GOLD_QUALITY = "rare";
    const string BEST_GOLD_QUALITY = "mythic";

    /// <summary>
    /// Rebuilds the whole table on each call, so it reflects the cached levels at that moment.
    /// </summary>
    public static CompleteCraftingInfo Calculate()
    {
        return new CompleteCraftingInfo()
        {
            expectations = CalculateAllExpectations()
        };
    }

    /// <summary>
    /// The result is nested as hero type, then slot, then cost. Slots are enumerated as 0 up to
    /// EquipSlot.Number minus one, so the slot values must run contiguously from zero.
    /// </summary>
    private static Dictionary<CharType, Dictionary<EquipSlot, Dictionary<CraftCost, CraftingExpectations>>> CalculateAllExpectations()
    {
        var result = new Dictionary<CharType, Dictionary<EquipSlot, Dictionary<CraftCost, CraftingExpectations>>>();
        foreach (CharType charType in CharTypeUtil.baseHeroes)
        {
            result[charType] = new Dictionary<EquipSlot, Dictionary<CraftCost, CraftingExpectations>>();
            for (int i = 0; i < (int)EquipSlot.Number; ++i)
            {
                var slot = (EquipSlot)i;
                result[charType][slot] = new Dictionary<CraftCost, CraftingExpectations>();
                result[charType][slot][CraftCost.Gold] = CalculateSpecificExpectations(charType, slot, CraftCost.Gold);
                result[charType][slot][CraftCost.Silver] = CalculateSpecificExpectations(charType, slot, CraftCost.Silver);
            }
        }
        return result;
    }

    private static CraftingExpectations CalculateSpecificExpectations(CharType charType, EquipSlot slot, CraftCost craftCost)
    {
        // Both levels are read again for every hero, slot and cost combination. The building level
        // comes from the current level of floor 0.
        int charLevel = CacheTeamInfo.GetCharInformationForHero(charType).level;
        int buildingLevel = CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Blacksmith).GetFloorInfo(0).schemaBuildingFloors.current.level;

        var expectations = new CraftingExpectations();
        // Weapons and sidearms produce one damage range. Every other slot produces HP and armor
        // ranges.
        if (slot == EquipSlot.Weapon || slot == EquipSlot.Sidearm)
            CalculateBaseStringsForWeapon(expectations, slot, charType, charLevel, craftCost, buildingLevel);
        else
            CalculateBaseStringsForProtection(expectations, slot, charType, charLevel, craftCost, buildingLevel);

        CalculateBonusString(expectations, craftCost);
        CalculateCostAndMastery(expectations, craftCost, charLevel);

        return expectations;
    }

    private static void CalculateBaseStringsForWeapon(CraftingExpectations result, EquipSlot slot, CharType charType, int level, CraftCost craftCost, int buildingLevel)
    {
        SchemaTBTableCrafting schema = TBTable.Info.Crafting;

        float[] minMaxDmg;
        if (slot == EquipSlot.Weapon)
            minMaxDmg = schema.GetMinMaxBaseDamage(charType, level);
        else
            minMaxDmg = schema.GetMinMaxSideArmDamage(charType, level);

        // Element 0 of the table result is the minimum and element 1 is the maximum.
        float minDamage = minMaxDmg[0];
        float maxDamage = minMaxDmg[1];
        float buildingBonus = schema.GetBuildingBonus(buildingLevel);
        float worstQualityBonus = schema.Chances.PercentItemsBaseAttributes[GetWorstQualityForCost(craftCost)];
        float bestQualityBonus = schema.Chances.PercentItemsBaseAttributes[GetBestQualityForCost(craftCost)];

        // Worked example: a base of 10 to 20 damage, a worst bonus of 0, a best bonus of 0.5, a
        // building bonus of 0.1 and a variation of 0.1. The minimum is 10 × 1.1 × 0.9 = 9.9 and
        // the maximum is 20 × 1.6 × 1.1 = 35.2, which GetRangeString shows as "9-36".
        minDamage *= 1f + worstQualityBonus + buildingBonus;
        maxDamage *= 1f + bestQualityBonus + buildingBonus;

        // Variation of damage.
        minDamage *= 1f - schema.Variation.Damage;
        maxDamage *= 1f + schema.Variation.Damage;

        result.baseString = GetRangeString(minDamage, maxDamage);
        // Weapons have no second line. Only protection items fill baseString2.
        result.baseString2 = null;
    }

    private static void CalculateBaseStringsForProtection(CraftingExpectations result, EquipSlot slot, CharType charType, int level, CraftCost craftCost, int buildingLevel)
    {
        SchemaTBTableCrafting schema = TBTable.Info.Crafting;

        float baseAA = schema.GetBaseArmor(charType, level, slot);
        float baseHP = schema.GetBaseHP(charType, level, slot);
        float buildingBonus = schema.GetBuildingBonus(buildingLevel);
        float worstQualityBonus = schema.Chances.PercentItemsBaseAttributes[GetWorstQualityForCost(craftCost)];
        float bestQualityBonus = schema.Chances.PercentItemsBaseAttributes[GetBestQualityForCost(craftCost)];

        // Min and max start from the same base value and differ only by the quality bonus and the
        // sign of the variation. Armor and HP each use their own variation value.
        float minAA = baseAA * (1f + worstQualityBonus + buildingBonus);
        float maxAA = baseAA * (1f + bestQualityBonus + buildingBonus);
        float minHP = baseHP * (1f + worstQualityBonus + buildingBonus);
        float maxHP = baseHP * (1f + bestQualityBonus + buildingBonus);

        // Variation
        minAA *= 1f - schema.Variation.Armor;
        maxAA *= 1f + schema.Variation.Armor;
        minHP *= 1f - schema.Variation.HP;
        maxHP *= 1f + schema.Variation.HP;

        // For protection items, the first string is HP and the second is armor.
        result.baseString = GetRangeString(minHP, maxHP);
        result.baseString2 = GetRangeString(minAA, maxAA);
    }

    private static void CalculateBonusString(CraftingExpectations result, CraftCost craftCost)
    {
        // Number of magical attributes at the worst and best quality. These are integers, so the
        // floor and ceiling in GetRangeString leave them unchanged.
        int minBonus = TBTable.Info.Crafting.Chances.NumberMagicalAttributes[GetWorstQualityForCost(craftCost)];
        int maxBonus = TBTable.Info.Crafting.Chances.NumberMagicalAttributes[GetBestQualityForCost(craftCost)];

        result.bonusString = GetRangeString(minBonus, maxBonus);
    }

    private static void CalculateCostAndMastery(CraftingExpectations result, CraftCost craftCost, int level)
    {
        // Cost depends on the cost type and the hero's level. Only gold crafting gets mastery
        // text, which is the cost written as a number. Silver leaves it null.
        result.cost = TBTable.Info.Crafting.GetCraftingCost(craftCost, level);
        if (craftCost == CraftCost.Gold)
            result.masteryString = result.cost.ToString();
        else
            result.masteryString = null;
    }

    private static string GetWorstQualityForCost(CraftCost craftCost)
    {
        return craftCost == CraftCost.Gold ? WORST_GOLD_QUALITY : WORST_SILVER_QUALITY;
    }

    private static string GetBestQualityForCost(CraftCost craftCost)
    {
        return craftCost == CraftCost.Gold ? BEST_GOLD_QUALITY : BEST_SILVER_QUALITY;
    }

    /// <summary>
    /// The minimum is rounded down and the maximum rounded up, so the shown range always contains
    /// the computed one: 9.9 and 35.2 become "9-36".
    /// </summary>
    private static string GetRangeString(float min, float max)
    {
        return Mathf.FloorToInt(min) + "-" + Mathf.CeilToInt(max);
    }
}
