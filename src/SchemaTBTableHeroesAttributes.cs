/*
 * Holds the hero stat tables, one Stats entry per playable class, filled through the parameterless
 * constructors by XML serialization. GetBaseStats picks the entry for a CharType and has
 * Stats.GetStatsAtLevel build a StatSet for a level. Each levelled value grows linearly through
 * Ranges or DamageRanges, and the rest are copied flat. Summon stats use the enemy table's Stats
 * type and are converted once into a CharLevelProgression, which is cached for later calls.
 */
using System;
using UnityEngine;

public class SchemaTBTableHeroesAttributes //this is not a [Serializable] class (will error when compiling on standalones).
{
    public Stats archer;
    public Stats cannoneer;
    public Stats healer;
    public Stats melee;
    public Stats mounted;
    public Stats pikeman;
    public Stats summoner;
    public Stats wizard;
    public SchemaTBTableEnemyAttributes.Stats summon; // it is like an enemy for now
    /// <summary>
    /// Cache filled on the first GetSummonLevelProgression call; once it is set, later changes to
    /// summon are not seen.
    /// </summary>
    CharLevelProgression _summonLevelProgression;

    public CharLevelProgression GetSummonLevelProgression()
    {
        if (_summonLevelProgression == null)
        {
            // summon must be set before the first call, since it is dereferenced here.
            _summonLevelProgression = summon.Convert(CharType.Summon);
        }
        return _summonLevelProgression;
    }

    /// <summary>
    /// Returns null for any CharType outside the eight listed, such as Summon, and for a listed
    /// class whose entry is missing.
    /// </summary>
    public StatSet GetBaseStats(CharType charType, int level)
    {
        Stats stats = null;
        switch (charType)
        {
            case CharType.Archer: stats = this.archer; break;
            case CharType.Cannoneer: stats = this.cannoneer; break;
            case CharType.Healer: stats = this.healer; break;
            case CharType.Melee: stats = this.melee; break;
            case CharType.Mounted: stats = this.mounted; break;
            case CharType.Pikeman: stats = this.pikeman; break;
            case CharType.Summoner: stats = this.summoner; break;
            case CharType.Wizard: stats = this.wizard; break;
        }

        if (stats != null)
        {
            return stats.GetStatsAtLevel(charType, level);
        }
        return null;
    }


    public class Ranges
    {
        public float addToMax;
        public float initialMax;

        public Ranges()
        {
            // Empty constructor for XML Serialization
        }

        public Ranges(float initialMax, float addToMax)
        {
            this.initialMax = initialMax;
            this.addToMax = addToMax;
        }

        /// <summary>
        /// Linear growth from level 1: initialMax 100 and addToMax 12 at level 5 give 100 + 4 * 12
        /// = 148. Level 1 returns initialMax and level 0 gives initialMax - addToMax, since level
        /// is not clamped.
        /// </summary>
        public float GetValueAtLevel(int level)
        {
            return this.initialMax + (level - 1) * this.addToMax;
        }
    }

    public class DamageRanges
    {
        public float addToMax;
        public float initialMax;
        public float addToMin;
        public float initialMin;

        public DamageRanges()
        {
            // Empty constructor for XML Serialization
        }

        public DamageRanges(float initialMin, float addToMin, float initialMax, float addToMax)
        {
            this.initialMin = initialMin;
            this.addToMin = addToMin;
            this.initialMax = initialMax;
            this.addToMax = addToMax;
        }

        /// <summary>
        /// Min and max grow separately, so a 10-15 range with addToMin 1 and addToMax 2 becomes
        /// 14-23 at level 5.
        /// </summary>
        public float GetMinValueAtLevel(int level)
        {
            return this.initialMin + (level - 1) * this.addToMin;
        }

        public float GetMaxValueAtLevel(int level)
        {
            return this.initialMax + (level - 1) * this.addToMax;
        }
    }

    public class Stats
    {
        public DamageRanges DamageBase;
        public DamageRanges HealBase;
        public Ranges MaxLife;
        public Ranges ArmorBase;
        public Ranges Toughness;
        public Ranges Critical;
        public float CriticalDamage;
        public float AttackSpeed;
        public Ranges Dodge;
        public float AttackDistance;
        public float WalkSpeed;
        public float Vision;

        public Stats()
        {
            // Empty constructor for XML Serialization
        }

        /// <summary>
        /// MaxLife, ArmorBase, Toughness, Critical and Dodge are dereferenced without checks, so
        /// each must be present. DamageBase and HealBase are optional and add a range only when
        /// set. CriticalDamage, AttackSpeed, AttackDistance, WalkSpeed and Vision do not change
        /// with level.
        /// </summary>
        public StatSet GetStatsAtLevel(CharType charType, int level)
        {
            StatSet result = new StatSet();
            result.maxLife = MaxLife.GetValueAtLevel(level);
            result.armor = ArmorBase.GetValueAtLevel(level);
            result.toughness = Toughness.GetValueAtLevel(level);
            result.critical = Critical.GetValueAtLevel(level);
            result.criticalDamage = CriticalDamage;
            result.attackSpeed = AttackSpeed;
            result.dodge = Dodge.GetValueAtLevel(level);
            result.attackDistance = AttackDistance;
            result.walkSpeed = WalkSpeed;
            result.vision = Vision;

            // Summoner and Healer both take the ArcherAttack element and every other class takes
            // Physical; the same element is used for both the damage range and the heal range.
            bool isArcher = charType == CharType.Summoner || charType == CharType.Healer;
            DamageElement elem = isArcher ? DamageElement.ArcherAttack : DamageElement.Physical;
            if (DamageBase != null)
            {
                result.damage.AddDamageRange(new DamageRange(elem, DamageBase.GetMinValueAtLevel(level), DamageBase.GetMaxValueAtLevel(level)));
            }
            if (HealBase != null)
            {
                // The heal range also goes into result.damage, as a second range beside the damage
                // one.
                result.damage.AddDamageRange(new DamageRange(elem, HealBase.GetMinValueAtLevel(level), HealBase.GetMaxValueAtLevel(level)));
            }

            return result;
        }

    }

    /// <summary>
    /// The element of a hero's attack under this table's names, for GetStatsAtLevel: the Summoner's and Healer's
    /// ArcherAttack is Spirit, the others' Physical is Neutral. It stands here, not in the game's DamageElement, whose
    /// names the item frames and descriptions show by ToString and which a second name would change.
    /// </summary>
    private struct DamageElement
    {
        public static readonly DamageElement ArcherAttack = new DamageElement(global::DamageElement.Spirit);
        public static readonly DamageElement Physical = new DamageElement(global::DamageElement.Neutral);

        private readonly global::DamageElement _element;

        /// <summary>
        /// The constructor is private, so values with other elements can't be built outside the
        /// struct.
        /// </summary>
        private DamageElement(global::DamageElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Lets elem be passed straight to the DamageRange constructor, which takes the game's
        /// DamageElement.
        /// </summary>
        public static implicit operator global::DamageElement(DamageElement element)
        {
            return element._element;
        }
    }
}
