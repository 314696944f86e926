/*
 * Turns item set bonuses into passive skill descriptors and stat changes, and links sets to pets.
 * A lookup picks the bonus lists for an ItemSet, using the Healer list for healers when one
 * exists, then takes the tier list for the number of items. It builds one PassiveSkillDescriptor
 * per bonus, with its value grown linearly by level. GetItemSetBonus folds those descriptors into
 * one StatSetModification. Pet lookups search the pets array, and GetPetElement then reads the
 * matching event theme from the global TBTable.Info table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SchemaTBTableSet
{
    public SchemaTBTableSetBonus Bonus;
    public SchemaTBTableSetPets Pets;

    public SkillType[] GetPassivesList(ItemSet itemSet, CharType charType)
    {
        SchemaSetBonusList list = GetSetBonusList(itemSet, charType);
        // Gives null when the set has no bonus list for this class.
        return list == null ? null : list.GetPassivesList();
    }

    public StatSetModification GetItemSetBonus(ItemSet itemSet, CharType charType, int amount, int level)
    {
        // A fresh result is returned even when no bonus applies, so callers get an empty
        // modification rather than null.
        StatSetModification result = new StatSetModification();

        List<PassiveSkillDescriptor> passiveSkillDescriptors = GetItemSetPassiveSkillDescriptors(itemSet, charType, amount, level);

        if (passiveSkillDescriptors != null)
        {
            foreach (PassiveSkillDescriptor passiveSkillDescriptor in passiveSkillDescriptors )
            {
                // result is passed by ref, so each descriptor adds into the same modification.
                passiveSkillDescriptor.AddStatBonusAppliedToChar(ref result);
            }
        }

        return result;
    }
    
    public List<PassiveSkillDescriptor> GetItemSetPassiveSkillDescriptors(ItemSet itemSet, CharType charType, int amount, int level)
    {
        SchemaSetBonusList ssb = GetSetBonusList(itemSet, charType);
        if (ssb != null)
        {
            // Gives null for fewer than two items or when that tier list is missing.
            SchemaSetBonusDescription[] desc = ssb.GetBonuses(amount);
            if (desc != null)
            {
                List<PassiveSkillDescriptor> result = new List<PassiveSkillDescriptor>();

                foreach (SchemaSetBonusDescription s in desc)
                {
                    // Same linear growth as hero stats: initialMax 5 and addToMax 0.5 at level 3
                    // give 5 + 2 * 0.5 = 6.
                    float bonus = s.initialMax + (level - 1) * s.addToMax;

                    PassiveSkillDescriptor descriptor;

                    // These two skills also carry the element, cast to int and stored in the float
                    // array beside the value; every other skill gets the value alone.
                    if (s.attribute == SkillType.PhysicalDamageConversion || s.attribute == SkillType.AllyMagicalArmorIncrease)
                    {
                        descriptor = new PassiveSkillDescriptor(s.attribute, new string[] { "value", "element" }, new float[] { bonus, (int)s.elemental });
                    }
                    else
                    {
                        descriptor = new PassiveSkillDescriptor(s.attribute, new string[] { "value" }, new float[] { bonus });
                    }
                    result.Add(descriptor);
                } 
                return result;
            }
        }
        // Returns null, not an empty list, when no bonus list or tier applies.
        return null;
    }

    SchemaSetBonusList GetSetBonusList(ItemSet itemSet, CharType charType)
    {
        SchemaSetBonuses ssb = null;
        switch (itemSet)
        {
            case ItemSet.Roman: ssb = Bonus.Roman; break;
            case ItemSet.Barbarian: ssb = Bonus.Barbarian; break;
            case ItemSet.Oakrystal: ssb = Bonus.Oakrystal; break;
            case ItemSet.HellFire: ssb = Bonus.HellFire; break;
            case ItemSet.Sandstorm: ssb = Bonus.Sandstorm; break;
            case ItemSet.Thunderbolt: ssb = Bonus.Thunderbolt; break;
            case ItemSet.Frostbite: ssb = Bonus.Frostbite; break;
		}
        // An ItemSet outside the seven cases leaves ssb null and gives null. Bonus must be set.
        if (ssb != null)
        {
            // A healer uses the Healer list only when the set defines one; otherwise healers share
            // the all list with every other class.
            if (charType == CharType.Healer && ssb.Healer != null)
            {
                return ssb.Healer;
            }
            else
            {
                return ssb.all;
            }
        }
        return null;
    }

    public PetType GetPet(ItemSet itemSet)
    {
        // Takes the first pet whose set matches; when none does, the result is PetType.Invalid.
        SchemaTBTableBuilding.SchemaPetshop setPet = Array.Find(Pets.pets, obj => obj.set == itemSet);
        if (setPet != null)
        {
            return setPet.petType;
        }
        return PetType.Invalid;
    }

    public bool IsPetSet(PetType petType)
    {
        return Array.Exists(Pets.pets, obj => obj.petType == petType);
    }

    public SchemaTBTableBuilding.SchemaPetshop GetPetConsts(PetType petType)
    {
        // Returns the first match or null; IsPetSet runs the same test and returns a bool.
        return Array.Find(Pets.pets, obj => obj.petType == petType);
    }

    public DamageElement GetPetElement(PetType petType)
    {
        SchemaTBTableBuilding.SchemaPetshop info = GetPetConsts(petType);
        if (info != null)
        {
            // The pet's set is matched against the event themes in TBTable.Info. A pet with no
            // entry, or a set with no theme, gives DamageElement.Invalid.
            SchemaTBTableEvents.EventInfo element = Array.Find(TBTable.Info.Events.themes, obj => obj.set == info.set);
            if (element != null)
            {
                return element.element;
            }
        }
        return DamageElement.Invalid;
    }

    public class SchemaSetBonusDescription
    {
        public SkillType attribute;
        public float initialMax;
        public float addToMax;
        /// <summary>
        /// Read only for PhysicalDamageConversion and AllyMagicalArmorIncrease.
        /// </summary>
        public DamageElement elemental;
    }

    public class SchemaSetBonusList
    {
        public SchemaSetBonusDescription[] Bonus2;
        public SchemaSetBonusDescription[] Bonus3;
        public SchemaSetBonusDescription[] Bonus4;
        public SchemaSetBonusDescription[] Bonus5;
        public SchemaSetBonusDescription[] Bonus6;

        public SkillType[] GetPassivesList()
        {
            // One skill per tier, Bonus2 through Bonus6: tier 2 gives its first attribute, and
            // each later tier gives its first attribute not picked by an earlier tier.
            SkillType[] skills = new SkillType[5];

            skills[0] = Bonus2[0].attribute;
            // First throws when every attribute in the tier has already been picked, so each of
            // Bonus3 to Bonus6 must add at least one new attribute.
            skills[1] = Bonus3.First(b => !skills.Contains(b.attribute)).attribute;
            skills[2] = Bonus4.First(b => !skills.Contains(b.attribute)).attribute;
            skills[3] = Bonus5.First(b => !skills.Contains(b.attribute)).attribute;
            skills[4] = Bonus6.First(b => !skills.Contains(b.attribute)).attribute;

            return skills;
        }

        public SchemaSetBonusDescription[] GetBonuses(int amount)
        {
            // A count of zero, one or less gives no bonus. Counts above six use Bonus6, so 8 items
            // read Bonus6.
            if (amount <= 1)
            {
                return null;
            }
            switch (amount)
            {
                case 2: return Bonus2;
                case 3: return Bonus3;
                case 4: return Bonus4;
                case 5: return Bonus5;
                case 6: return Bonus6;
                default: return Bonus6;
            }
        }
    }

    public class SchemaSetBonuses
    {
        /// <summary>
        /// Optional; when it is null, healers fall back to the all list.
        /// </summary>
        public SchemaSetBonusList Healer;
        public SchemaSetBonusList all;
    }

    public class SchemaTBTableSetBonus
    {
        public SchemaSetBonuses Roman;
        public SchemaSetBonuses Barbarian;
        public SchemaSetBonuses Oakrystal;
        public SchemaSetBonuses HellFire;
        public SchemaSetBonuses Sandstorm;
        public SchemaSetBonuses Thunderbolt;
        public SchemaSetBonuses Frostbite;
    }

    public class SchemaTBTableSetPets
    {
        public SchemaTBTableBuilding.SchemaPetshop[] pets;
    }
}
