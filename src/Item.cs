/*
 * Represents one piece of equipment: identity, slot, tier, owning class, stats, cost, item set and
 * passive skills. Passive skills are used in three ways. SetStatsFromPassiveSkills folds their
 * base stats and item multipliers into statSet once. MultipliersFromPassiveSkills gathers the
 * multipliers meant for the wearer. AddPassiveSkillsToChar attaches the skills to a
 * CharController. The description methods build tooltip text from statSet plus sorted
 * passive-skill lines. Selling revenue is computed from cost on first request and then cached.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Item
{
    /// <summary>
    /// The named constructor fills this with a random 16-character string, while the parameterless
    /// one leaves it null. Copy keeps the same id.
    /// </summary>
    public string _id;
    public int level;
    public string name;
    public EquipSlot slot;
    public int tierIndex;
    public CharType charType;

    public StatSet statSet;
    public int cost;

    public ItemSet setName;

    public PassiveSkillDescriptor[] passiveSkillDescriptors;
   
    public int position;

    /// <summary>
    /// Guards SetStatsFromPassiveSkills so skill bonuses are applied to statSet only once. Copy
    /// carries it over, so a copy of an already processed item is not processed again.
    /// </summary>
    bool setStats;

    /// <summary>
    /// Filled on the first GetSellingRevenue call and reused afterwards.
    /// </summary>
    private CurrencyAmount sellingRevenue;

    /// <summary>
    /// Leaves the name, id and passiveSkillDescriptors null. The passive-skill methods that check
    /// for null therefore do nothing on such an item.
    /// </summary>
    public Item()
    {
        this.statSet = new StatSet();
        this.rarity = ItemRarity.Common;
        this.charType = CharType.NotPlayerType;
    }

    /// <summary>
    /// Starts with an empty skill array rather than null, and leaves level, cost and charType at
    /// their defaults.
    /// </summary>
    public Item(string name, EquipSlot slot, int tierIndex)
    {
        _id = RandomExtended.GenerateString(16);
        this.name = name;
        this.slot = slot;
        this.tierIndex = tierIndex;
        this.statSet = new StatSet();
        this.rarity = ItemRarity.Common;
        this.passiveSkillDescriptors = new PassiveSkillDescriptor[0];
    }

    public ItemRarity rarity
    {
        get;
        set;
    }

    public string NameWithoutLevel
    {
        get
        {
            string displayName = this.name;
            // remove the displayed level if its one
            if (!string.IsNullOrEmpty(this.name))
            {
                // For example, "Sword LvL 5" finds "LvL" at index 6 and keeps the first 5
                // characters, "Sword", dropping the character just before the suffix. A name with
                // no "LvL", or one that starts with it at index 0, is returned unchanged.
                int suffixStart = this.name.LastIndexOf("LvL");
                if (suffixStart > 0)
                    displayName = name.Substring(0, suffixStart - 1);
            }

            return displayName;
        }
    }

    /// <summary>
    /// statSet is copied through its own Copy method. The skill array is cloned shallowly, so the
    /// new array holds the same descriptor objects.
    /// </summary>
    public Item Copy()
    {
        Item newItem = new Item();
        newItem._id = _id;
        newItem.level = level;
        newItem.name = name;
        newItem.slot = slot;
        newItem.tierIndex = tierIndex;
        newItem.charType = charType;
        newItem.statSet = statSet.Copy();
        newItem.cost = cost;
        newItem.setName = setName;
        newItem.rarity = rarity;
        if (passiveSkillDescriptors != null)
        {
            newItem.passiveSkillDescriptors = passiveSkillDescriptors.Clone() as PassiveSkillDescriptor[];
        }
        newItem.position = position;
        newItem.setStats = setStats;
        // The cached revenue is not copied. Calling GetSellingRevenue here rebuilds it from the
        // copied cost.
        newItem.GetSellingRevenue();

        return newItem;
    }

    /// <summary>
    /// If there are no damage ranges, one default range is created first. Only the first range's
    /// element is changed.
    /// </summary>
    public void SetElement(DamageElement element)
    {
        if (statSet.damage.ranges == null || statSet.damage.ranges.Length == 0)
        {
            statSet.damage.ranges = new DamageRange[1];
            statSet.damage.ranges[0] = new DamageRange();
        }
        statSet.damage.ranges[0].element = element;
    }

    public void AddPassiveSkillsToChar(CharController charController)
    {
        if (passiveSkillDescriptors == null)
            return;

        foreach (PassiveSkillDescriptor passiveSkillDescriptor in passiveSkillDescriptors)
        {
            // Each skill receives the item's level.
            passiveSkillDescriptor.AddPassiveSkill(charController, level);
        }
    }

    public StatSetModification MultipliersFromPassiveSkills
    {
        get
        {
            // Returns null rather than an empty modification when the item has no skill array, so
            // callers must check for null. Each access builds a new object.
            if (passiveSkillDescriptors == null)
                return null;

            StatSetModification mod = new StatSetModification();
            foreach (PassiveSkillDescriptor passiveSkillDescriptor in passiveSkillDescriptors)
            {
                passiveSkillDescriptor.AddStatBonusAppliedToChar(ref mod);
            }
            return mod;
        }
    }

    /// <summary>
    /// Each skill first adds its base stats to statSet and collects its item multipliers. The
    /// combined multipliers are then applied once at the end, so they also scale the base stats the
    /// skills just added.
    /// </summary>
    public void SetStatsFromPassiveSkills()
    {
        if (passiveSkillDescriptors == null || setStats)
            return;

        setStats = true;

        StatSetModification mod = new StatSetModification();
        foreach (PassiveSkillDescriptor passiveSkillDescriptor in passiveSkillDescriptors)
        {
            passiveSkillDescriptor.AddStatBase(ref statSet);
            passiveSkillDescriptor.AddStatBonusAppliedToItem(ref mod);
        }

        statSet = StatusController.ApplyMultipliers(statSet, mod);
    }

    public string GetDescriptionWithoutName()
    {
        string result = string.Empty;

        // Stats come first, followed by the passive-skill lines.
        result += statSet.GetDescription();
        result += GetPassiveSkillsDescription();

        return result;
    }

    string GetHeaderDescription()
    {
        return this.slot + " " + this.tierIndex + "\n";
    }

    public string GetPassiveSkillsDescription()
    {
        string result = string.Empty;

        if (passiveSkillDescriptors == null)
            return result;

        List<string> passiveSkillDescriptions = new List<string>();
        for (int i = 0; i < passiveSkillDescriptors.Length; ++i)
        {
            PassiveSkillDescriptor passiveSkillDescriptor = passiveSkillDescriptors[i];

            string descriptionLine = passiveSkillDescriptor.GetDescriptionStringProcessed();
            // Skills with empty text are skipped. Each remaining line is wrapped in the marker
            // tags and ends with a newline.
            if (descriptionLine != string.Empty)
            {
                passiveSkillDescriptions.Add("[###]" + descriptionLine + "[##]" + "\n");
            }
        }

        // Shortest lines come first. List.Sort is not stable, so lines of equal length may come
        // out in any order.
        passiveSkillDescriptions.Sort((string a, string b) => { return a.Length.CompareTo(b.Length); });

        foreach (string passiveSkillLine in passiveSkillDescriptions)
        {
            result += passiveSkillLine;
        }

        // Removes the trailing newline of the last line. An empty result is left alone.
        if (result.Length > 0)
            result = result.Substring(0, result.Length - 1);

        return result;
    }

    public WeaponParticleEffectStyle GetWeaponParticleEffectStyle()
    {
        WeaponParticleEffectStyle effect = statSet.damage.GetWeaponParticleEffectStyle();
        // For weapons without elemental damage (the default effect), we have a set of effects that will depend on the type and number of passive skills that aren't damage skills
        if (effect == WeaponParticleEffectStyle.Normal)
        {
            int nonDamageSkills = 0;

            if (this.passiveSkillDescriptors != null)
            {
                foreach (PassiveSkillDescriptor passiveSkillDescriptor in passiveSkillDescriptors)
                {
                    if (passiveSkillDescriptor.skillType != SkillType.Damage)
                        nonDamageSkills++;
                }
            }

            // Adds one step per non-damage skill, capped at NonElementalLast. For example, three
            // such skills with a span of two between First and Last give NonElementalLast.
            effect = WeaponParticleEffectStyle.NonElementalFirst + Mathf.Clamp(nonDamageSkills, 0, ((int)WeaponParticleEffectStyle.NonElementalLast - (int)WeaponParticleEffectStyle.NonElementalFirst));
        }

        return effect;
    }

    public bool HasElement(DamageElement element)
    {
        // True if any damage range has the element.
        foreach (DamageRange range in statSet.damage.ranges)
        {
            if (range.element == element)
                return true;
        }
        return false;
    }

    public DamageElement Element
    {
        get
        {
            // Returns the first range whose element is one of the six listed. Otherwise it returns
            // the last range's element, or Neutral when there are no ranges. For example, Neutral
            // then Fire then Ice gives Fire.
            DamageElement element = DamageElement.Neutral;
            foreach (DamageRange range in statSet.damage.ranges)
            {
                element = range.element;
                if (element == DamageElement.Air || element == DamageElement.Electric || element == DamageElement.Fire ||
                    element == DamageElement.Ice || element == DamageElement.Acid || element == DamageElement.Spectral)
                    break;
            }

            return element;
        }
    }

    public CurrencyAmount GetSellingRevenue()
    {
        // Built in silver from cost on the first call only. Later changes to cost do not change
        // the cached amount.
        if (sellingRevenue == null)
        {
            sellingRevenue = new CurrencyAmount(Currency.Silver, cost);
        }
        return sellingRevenue;
    }

    /// <summary>
    /// Returns what will be shown in the tooltip
    /// </summary>
    public Description BuildDescription()
    {
        // Upper-cases the name, so the name must be set, which the parameterless constructor does
        // not do.
        return new Description(DescriptionArea.Mode.Item, this.name.ToUpper(), GetDescriptionWithoutName(), DescriptionButtonType.Sell, true);
    }

    public static string GetEquipCategoryName(EquipSlot equip)
    {
        string result = string.Empty;

        // A slot outside the five leaves the result as an empty string.
        switch (equip)
        {
            case EquipSlot.Accessory: result = "Trinket"; break;
            case EquipSlot.Armor: result = "Armor"; break;
            case EquipSlot.Helm: result = "Helm"; break;
            case EquipSlot.Weapon: result = "Weapon"; break;
            case EquipSlot.Sidearm: result = "Sidearm"; break;
        }

        return result;
    }

    public static string GetItemSetName(ItemSet itemSet)
    {
        switch (itemSet)
        {
            case ItemSet.Oakrystal: return "Oakrystal";
            case ItemSet.HellFire: return "Hell Fire";
            case ItemSet.Sandstorm: return "Sandstorm";
            case ItemSet.Thunderbolt: return "Thunderbolt";
            case ItemSet.Frostbite: return "Frostbite";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Returns a fixed tier number per item set and 0 for any other set.
    /// </summary>
    public static int GetItemSetTier(ItemSet itemSet)
    {
        switch (itemSet)
        {
            case ItemSet.Oakrystal: return 102;
            case ItemSet.HellFire: return 103;
            case ItemSet.Sandstorm: return 104;
            case ItemSet.Thunderbolt: return 105;
            case ItemSet.Frostbite: return 106;
            default: return 0;
        }
    }

    public PassiveSkillDescriptor GetPassiveSkill(SkillType skillType)
    {
        // Returns the first skill of that type, or null if there is none.
        return System.Array.Find(passiveSkillDescriptors, obj => obj.skillType == skillType);
    }
}
