/*
 * Models weapon damage as per-element min/max ranges and combines, describes and rolls them.
 * DamageRange holds one element's bounds; its add and subtract operators keep the element when
 * both sides match and turn it into Mixed otherwise. DamageSet keeps an array of ranges, and its
 * add and remove calls fold a range into the first entry of the same element or else grow the
 * array. Sums, lookups and particle style are read from that array, while the roll methods draw
 * fresh values through UnityEngine.Random, so repeated calls return different damage.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageRange
{
    // Damage stuff
    public DamageElement element;
    public float minDamage;
    public float maxDamage;

    /// <summary>
    /// Neutral 0-0 range; GetDescription of DamageSet starts its running sum from this.
    /// </summary>
    public DamageRange()
    {
        element = DamageElement.Neutral;
        minDamage = 0;
        maxDamage = 0;
    }

    public DamageRange(DamageElement element, float minDamage, float maxDamage)
    {
        this.element = element;
        this.minDamage = minDamage;
        this.maxDamage = maxDamage;
    }

    /// <summary>
    /// Any element other than Neutral counts as piercing, and RollDamageWithArmor applies no armor
    /// reduction to piercing ranges.
    /// </summary>
    public bool Piercing
    {
        get { return element != DamageElement.Neutral; }
    }

    /// <summary>
    /// Midpoint of the bounds, e.g. 4-10 gives 7.
    /// </summary>
    public float Average
    {
        get { return (minDamage + maxDamage) / 2; }
    }

    public float Random
    {
        // Each read draws a new value between the bounds, so two reads of the same range usually
        // differ.
        get { return UnityEngine.Random.Range(minDamage, maxDamage); }
    }

    /// <summary>
    /// Gives the caller an instance that shares no state with this one, so set arrays never alias a
    /// range they did not create.
    /// </summary>
    public DamageRange Copy()
    {
        DamageRange newRange = new DamageRange(element, minDamage, maxDamage);
        return newRange;
    }

    public void SetAll(DamageElement element, float minDamage, float maxDamage)
    {
        this.element = element;
        this.minDamage = minDamage;
        this.maxDamage = maxDamage;
    }

    // Ranges of the same element can be added to each other
    public bool IsCompatibleWith( DamageRange other )
    {
        return element == other.element;
    }

    public string GetDescription()
    {
        // ToString("0") rounds each bound, e.g. Fire 3.4-7.6 becomes "Fire Damage [#]3-8[##]"
        // followed by a newline.
        return element + " Damage [#]" + minDamage.ToString("0") + "-" + maxDamage.ToString("0") + "[##]\n";
    }

    public string GetReadableRange()
    {
	    // Bounds rounded with Mathf.RoundToInt, e.g. 2.4-7.6 becomes "2-8".
	    return Mathf.RoundToInt(minDamage) + "-" + Mathf.RoundToInt(maxDamage);
    }

    /// <summary>
    /// Fire 2-4 plus Fire 1-1 gives Fire 3-5, while Fire 2-4 plus Ice 1-3 gives Mixed 3-7; both
    /// operands are left unchanged.
    /// </summary>
    public static DamageRange operator+( DamageRange r1, DamageRange r2 ) 
    {
        DamageElement newElem;
        if(!r1.IsCompatibleWith(r2))
        {
            newElem = DamageElement.Mixed;
        } else {
            newElem = r1.element;
        }
        return new DamageRange( newElem,
                                r1.minDamage + r2.minDamage,
                                r1.maxDamage + r2.maxDamage );
    }

    /// <summary>
    /// Bounds are subtracted pairwise with no floor, so Fire 2-4 minus Fire 3-5 gives Fire -1 to
    /// -1.
    /// </summary>
    public static DamageRange operator-( DamageRange r1, DamageRange r2 ) 
    {
        DamageElement newElem;
        if(!r1.IsCompatibleWith(r2))
        {
            newElem = DamageElement.Mixed;
        } else {
            newElem = r1.element;
        }
        return new DamageRange( newElem, 
                                r1.minDamage - r2.minDamage,
                                r1.maxDamage - r2.maxDamage );
    }

    /// <summary>
    /// Keeps the element and scales both bounds; RemoveDamageRange passes -1 to store a negated
    /// range.
    /// </summary>
    public static DamageRange operator*( DamageRange r, float m) 
    {
        return new DamageRange( r.element,
                                r.minDamage * m,
                                r.maxDamage * m );
    }
}

[Serializable]
public class DamageSet
{
    /// <summary>
    /// The array is replaced by a larger one whenever a range with a new element is added.
    /// </summary>
    public DamageRange[] ranges = null;

    public DamageSet()
    {
        ranges = new DamageRange[0];
    }

    /// <summary>
    /// Copies every entry as well as the array, so changes to the copy leave this set untouched.
    /// </summary>
    public DamageSet Copy()
    {
        DamageSet newSet = new DamageSet();
        newSet.ranges = new DamageRange[ ranges.Length ];
        for( int i = 0; i < ranges.Length; ++i )
        {
            newSet.ranges[i] = ranges[i].Copy();
        }
        return newSet;
    }

    /// <summary>
    /// A same-element entry is replaced by the new object from operator+, so anything holding the
    /// old entry does not see the change. Example: adding Fire 1-2 to a set holding Fire 3-4 leaves
    /// one entry, Fire 4-6.
    /// </summary>
    public void AddDamageRange( DamageRange newRange )
    {
        int i, count = ranges.Length;
        for( i = 0; i < count; ++i )
        {
            if( ranges[i].IsCompatibleWith( newRange ) )
            {
                ranges[i] = ranges[i] + newRange;
                return;
            }
        }
        // No match found: the array is rebuilt one slot longer, and the incoming range is copied
        // so later changes by the caller do not reach the set.
        DamageRange[] newRanges = new DamageRange[ count + 1 ];
        for( i = 0; i < count; ++i ) { newRanges[i] = ranges[i].Copy(); }
        newRanges[count] = newRange.Copy();
        ranges = newRanges;
    }

    /// <summary>
    /// Subtracts from the first same-element entry; without one, the negated range is appended, so
    /// removing Ice 1-2 from a Fire-only set adds an Ice entry of -1 to -2.
    /// </summary>
    public void RemoveDamageRange( DamageRange newRange )
    {
        int i, count = ranges.Length;
        for( i = 0; i < count; ++i )
        {
            if( ranges[i].IsCompatibleWith( newRange ) )
            {
                ranges[i] = ranges[i] - newRange;
                return;
            }
        }
        DamageRange[] newRanges = new DamageRange[ count + 1 ];
        for( i = 0; i < count; ++i ) { newRanges[i] = ranges[i].Copy(); }
        newRanges[count] = newRange * -1f;
        ranges = newRanges;
    }

    // Get total complete range(SUM of min-max)
    public DamageRange GetTotalRange()
    {
        // The result is tagged Invalid, and an empty set gives 0-0.
        float minTotal = 0;
        float maxTotal = 0;
        
        for( int i = 0; i < ranges.Length; ++i )
        {
            minTotal += ranges[i].minDamage;
            maxTotal += ranges[i].maxDamage;
        }
        return new DamageRange( DamageElement.Invalid, minTotal, maxTotal );
    }
    
    // Get the sum of the ranges of all the basic/physical damage in the set
    public DamageRange GetBasicRange()
    {
        // Returns null when no entry reports IsBasic, so callers must check. The first match is
        // copied, so the returned object is never an entry of the set.
        DamageRange rangeTotal = null;
        for( int i = 0; i < ranges.Length; ++i )
        {
            if( ranges[i].element.IsBasic() )
            {
                if( rangeTotal == null )
                {
                    rangeTotal = ranges[i].Copy();
                } else {
                    rangeTotal += ranges[i];
                }
            }
        }
        return rangeTotal;
    }

    public bool HasElement( DamageElement element )
    {
        // True when any entry has exactly this element.
        return Array.Exists( ranges, obj => obj.element == element );
    }

    // Get sum of the ranges of all the elemental damage in the set
    public DamageRange GetElementalRange()
    {
        // Null when no entry reports IsElemental; two different elemental entries sum to a Mixed
        // range.
        DamageRange rangeTotal = null;
        for( int i = 0; i < ranges.Length; ++i )
        {
            if( ranges[i].element.IsElemental() )
            {
                if( rangeTotal == null )
                {
                    rangeTotal = ranges[i].Copy();
                } else {
                    rangeTotal += ranges[i];
                }
            }
        }
        return rangeTotal;
    }

    public DamageRange GetElementalRange( DamageElement element )
    {
        // Only entries of exactly this element are summed, so the result keeps that element, or is
        // null when none exists.
        DamageRange rangeTotal = null;
        for( int i = 0; i < ranges.Length; ++i )
        {
            if( ranges[i].element == element )
            {
                if( rangeTotal == null )
                {
                    rangeTotal = ranges[i].Copy();
                } else {
                    rangeTotal += ranges[i];
                }
            }
        }
        return rangeTotal;
    }

    // Determine the particle effect style from the non-neutral element with the highest max damage
    public WeaponParticleEffectStyle GetWeaponParticleEffectStyle()
    {
        // Starting from float.MinValue lets the first non-Neutral entry win even with a negative
        // max. Because the comparison is strict, the earlier entry wins a tie. An empty or
        // all-Neutral set yields Neutral and therefore the Normal style.
        float highestDamage = float.MinValue;
        DamageElement elementType = DamageElement.Neutral;
        for( int i = 0; i < ranges.Length; ++i )
        {
            DamageRange range = ranges[i];
            if( range.element != DamageElement.Neutral && range.maxDamage > highestDamage )
            {
                highestDamage = range.maxDamage;
                elementType = range.element;
            }
        }
        return MapElementToParticleStyle( elementType );
    }

    /// <summary>
    /// Acid maps to Poison; any other element not listed, including Neutral and Mixed, maps to
    /// Normal.
    /// </summary>
    public static WeaponParticleEffectStyle MapElementToParticleStyle( DamageElement element )
    {
        switch( element )
        {
            case DamageElement.Air:      return WeaponParticleEffectStyle.Air;
            case DamageElement.Electric: return WeaponParticleEffectStyle.Electric;
            case DamageElement.Fire:     return WeaponParticleEffectStyle.Fire;
            case DamageElement.Ice:      return WeaponParticleEffectStyle.Ice;
            case DamageElement.Acid:     return WeaponParticleEffectStyle.Poison;
            case DamageElement.Spectral: return WeaponParticleEffectStyle.Spectral;
            default:                     return WeaponParticleEffectStyle.Normal;
        }
    }

    // uses SUM(sums)
    public string GetDescription()
    {
        // The running sum turns Mixed as soon as a non-Neutral entry is added, but only the
        // rounded bounds are returned, e.g. Neutral 2-4 and Fire 1-3 give "3-7".
        DamageRange totalDamage = new DamageRange();
        for( int i = 0; i < ranges.Length; ++i )
        {
            totalDamage += ranges[i];
        }
        return totalDamage.GetReadableRange();
    }

    // Get the final element-based damage from a set (no basic)
    public float RollElementalDamage(float multiplier = 1f)
    {
        // Only one entry is rolled: the non-Neutral one with the largest max above 0. Fire 1-5 and
        // Ice 2-8 roll just Ice 2-8, and an empty or all-Neutral set returns 0 times the
        // multiplier.
        float totalDamage = 0;
        float maxSofar = 0;
        for( int i = 0; i < ranges.Length; ++i )
        {
            if( ranges[i].element != DamageElement.Neutral && ranges[i].maxDamage > maxSofar )
            {
                maxSofar = ranges[i].maxDamage;
                totalDamage = ranges[i].Random;
            }
        }
        totalDamage *= multiplier;
        return totalDamage;
    }

    // Get the final damage from a set
    // from the sum of the basic damage, not counting elemental damage
    public float RollDamage(float multiplier = 1f)
    {
        // Sums a separate roll of each Neutral and Spirit entry; every other element adds nothing.
        float totalDamage = 0;
        for( int i = 0; i < ranges.Length; ++i )
        {
            if( ranges[i].element == DamageElement.Neutral || ranges[i].element == DamageElement.Spirit )
            {
                totalDamage += ranges[i].Random;
            }
        }
        totalDamage *= multiplier;
        return totalDamage;
    }

    // Get the final damage as components from a set (keep the elements in the final damage)
    // Doesn't keep the exact range amount of the damage, however, chooses the random damage amount
    public DamageComponent[] RollDamageComponents(float multiplier = 1f)
    {
        // One component per entry in array order, each rolled once and scaled; the third argument
        // is passed as 1f.
        DamageComponent[] components = new DamageComponent[ranges.Length];

        for( int i = 0; i < ranges.Length; ++i )
        {
            components[i] = new DamageComponent( ranges[i].element, ranges[i].Random * multiplier, 1f );
        }
        return components;
    }

    // Get the final damage from a set, according to the target's armor level
    public float RollDamageWithArmor(float multiplier, float armor, CharType charType = CharType.NotPlayerType, float armorBuff = 0 )
    {
        // Armor is divided by 10000 and added to 1, so armor 5000 gives 1.5 and a non-piercing
        // roll of 6 becomes 4. Only Mounted characters also add armorBuff.
        float armorFactor;

        // Factor against which the damage is reduced, based on armor
        if( charType == CharType.Mounted )
        {
            armorFactor = 1 + armorBuff + ( armor / 10000f );
        } else {
            armorFactor = 1 + ( armor / 10000f );
        }

        // Sum up all different damage types taken into account the elemental/basic values
        float totalDamage = 0;
        for( int i = 0; i < ranges.Length; ++i )
        {
            DamageRange range = ranges[i];
            // Piercing entries skip the armor division entirely.
            if( range.Piercing )
            {
                totalDamage += range.Random; // piercing
            } else {
                totalDamage += range.Random / armorFactor; // non-piercing
            }
        }
        // The multiplier is applied after armor reduction.
        totalDamage *= multiplier;
        return totalDamage;
    }

    /// <summary>
    /// Builds a new set of scaled copies and leaves the original set unchanged.
    /// </summary>
    public static DamageSet operator*( DamageSet s, float m )
    {
        DamageSet newSet = new DamageSet();
        newSet.ranges = new DamageRange[ s.ranges.Length ];
        for( int i = 0; i < s.ranges.Length; ++i )
        {
            newSet.ranges[i] = s.ranges[i] * m;
        }
        return newSet;
    }

    /// <summary>
    /// Starts from a copy of s1 and merges each s2 range by element; s2 elements that are missing
    /// from s1 are appended.
    /// </summary>
    public static DamageSet operator+( DamageSet s1, DamageSet s2 )
    {
        DamageSet newSet = s1.Copy();
        for( int i = 0; i < s2.ranges.Length; ++i )
        {
            newSet.AddDamageRange( s2.ranges[i] );
        }
        return newSet;
    }

    /// <summary>
    /// s2 entries with no matching element end up in the result negated.
    /// </summary>
    public static DamageSet operator-( DamageSet s1, DamageSet s2 )
    {
        DamageSet newSet = s1.Copy();
        for( int i = 0; i < s2.ranges.Length; ++i )
        {
            newSet.RemoveDamageRange( s2.ranges[i] );
        }
        return newSet;
    }
}


// These are just element-to-factor kind of things
public class DamageElementFactorPair
{
    public DamageElement element;
    public float factor;

    public DamageElementFactorPair( DamageElement element, float factor )
    {
        this.element = element;
        this.factor = factor;
    }

    public DamageElementFactorPair Copy()
    {
        DamageElementFactorPair newRange = new DamageElementFactorPair(element, factor );
        return newRange;
    }

    /// <summary>
    /// Matches on element alone; the factor is ignored.
    /// </summary>
    public bool IsCompatibleWith( DamageElementFactorPair other )
    {
        return element == other.element;
    }
}
