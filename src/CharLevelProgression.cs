using UnityEngine;
using System;
using static SchemaTBTableEnemyAttributes;

[Serializable()]
public class CharLevelProgression
{

	// The level at which the level increase bonus starts
	private const int levelOffSet = 16;

	// Char type which this object references
	public string charType;

	// The main damage element of a character
	public DamageElement damageElement;

	// The magical damage element of a character
	public DamageElement magicalDamageElement;

	// The bank of base values
	public float[] baseValue;

	// The bank of increased values
	public float[] increaseValue;

	// Interpolates the base and increase values to calculate attribute value at given level.
	// The attribute increase associated with level follows an additive function to each
	// level increase, but the increase starts at some level mark - since lower level increases
	// don't give a significant gameplay change.
	// Base level to start the attribute increase is set to 16
	public float GetAttributeAtLevel( ProgressingAttribute a, int level ) {

		// Both banks are indexed by the enum's integer value, so every ProgressingAttribute value
		// must be a valid index into baseValue and increaseValue.
		float baseAmount = baseValue[(int)a];
		// The increase is applied once per level past the first, so level 1 yields the base value
		// alone.
		float totalIncrease = increaseValue[(int)a] * (level - 1);
		// The bonus only begins past levelOffSet and grows by 1% per level; levels at or below 16
		// give 0.
		float bonusMultiplier = Mathf.Max( level - CharLevelProgression.levelOffSet, 0 ) / 100.0f;
		// The multiplier is capped at 1.5, reached at level 66. Example: level 26 gives bonusMultiplier = 0.10,
		// so the increase part is scaled by 1.10.
		bonusMultiplier = 1.0f + Mathf.Min( bonusMultiplier, 0.5f );
		// Only the accumulated increase is scaled; the base value is never multiplied. Example:
		// base 100, increase 5, level 26 gives 100 + 125 * 1.1 = 237.5.
		float attribute = baseAmount + totalIncrease * bonusMultiplier;

		return attribute;

	}

	// Calculates elemental weaknesses given the level
	private void GetElementWeaknessAtLevel( ref float[] elementWeakness, int level ) {
		// The slot order is fixed as air, electric, fire, ice, poison, and the array must hold at
		// least five entries.
		elementWeakness[0] = GetAttributeAtLevel( ProgressingAttribute.AirWeakness, level );
		elementWeakness[1] = GetAttributeAtLevel( ProgressingAttribute.ElectricWeakness, level );
		elementWeakness[2] = GetAttributeAtLevel( ProgressingAttribute.FireWeakness, level );
		elementWeakness[3] = GetAttributeAtLevel( ProgressingAttribute.IceWeakness, level );
		elementWeakness[4] = GetAttributeAtLevel( ProgressingAttribute.PoisonWeakness, level );
	}

	// Gets base keyframe values at a given level
	public CharStats GetBaseStatSetAtLevel( int level ) {
		
		CharStats stats = new CharStats();
		stats.level = level;
		// Sets basic stat elements
		stats.statSet.SetAll (
			GetAttributeAtLevel(ProgressingAttribute.MaxLife, level),
			GetAttributeAtLevel(ProgressingAttribute.Armor, level),
			GetAttributeAtLevel(ProgressingAttribute.Toughness, level),
			GetAttributeAtLevel(ProgressingAttribute.Critical, level),
			GetAttributeAtLevel(ProgressingAttribute.CriticalDamage, level),
			GetAttributeAtLevel(ProgressingAttribute.AttackSpeed, level),
			GetAttributeAtLevel(ProgressingAttribute.Dodge, level),
			GetAttributeAtLevel(ProgressingAttribute.AttackDistance, level),
			GetAttributeAtLevel(ProgressingAttribute.WalkSpeed, level),
			GetAttributeAtLevel(ProgressingAttribute.Vision, level),
			GetAttributeAtLevel(ProgressingAttribute.SkillDamage, level),
			GetAttributeAtLevel(ProgressingAttribute.SkillCooldown, level),
			GetAttributeAtLevel(ProgressingAttribute.SkillDuration, level),
			GetAttributeAtLevel(ProgressingAttribute.SkillResistence, level),
			GetAttributeAtLevel(ProgressingAttribute.FindFood, level),
			GetAttributeAtLevel(ProgressingAttribute.FindGold, level),
			GetAttributeAtLevel(ProgressingAttribute.FindItems, level),
			GetAttributeAtLevel(ProgressingAttribute.MeleeResistence, level),
			GetAttributeAtLevel(ProgressingAttribute.ProjectileResistence, level),
			GetAttributeAtLevel(ProgressingAttribute.ControlTimeResistence, level)
		);

		// Set attack damage
		stats.statSet.damage.AddDamageRange( new DamageRange(
			damageElement,
			GetAttributeAtLevel(ProgressingAttribute.MinDamage, level),
			GetAttributeAtLevel(ProgressingAttribute.MaxDamage, level)
		) );

		// The second damage range is added only when a magical element is set, so a character
		// without one carries just its main range.
		if( magicalDamageElement != DamageElement.Neutral ) {
			stats.statSet.damage.AddDamageRange( new DamageRange(
				magicalDamageElement,
				GetAttributeAtLevel(ProgressingAttribute.MinMagicalDamage, level),
				GetAttributeAtLevel(ProgressingAttribute.MaxMagicalDamage, level)
			) );
		}

		// Set weakness attributes
		GetElementWeaknessAtLevel( ref stats.elementWeakness, level );

		return stats;

	}

	// Convert existing stats to schema stats range format
	public Stats ToSchemaEnemiesStats() {
		Stats stats = new Stats();
		stats.Armor = AttributeToSchemaEnemiesRanges( ProgressingAttribute.Armor );
		// Distance, speed, vision and the weaknesses are exported as flat base values without
		// their increase, unlike the ranged stats above.
		stats.AttackDistance = GetAttributeBaseValue ( ProgressingAttribute.AttackDistance );
		stats.AttackSpeed = GetAttributeBaseValue ( ProgressingAttribute.AttackSpeed );
		stats.Critical = AttributeToSchemaEnemiesRanges( ProgressingAttribute.Critical );
		stats.Damage = GetSchemaEnemiesDamageRanges();
		stats.Dodge = AttributeToSchemaEnemiesRanges( ProgressingAttribute.Dodge );
		stats.MaxLife = AttributeToSchemaEnemiesRanges( ProgressingAttribute.MaxLife );
		// The schema keeps only a flag for spirit damage; any other main element is not exported.
		stats.SpiritAttack = ( damageElement == DamageElement.Spirit );
		stats.Toughness = AttributeToSchemaEnemiesRanges( ProgressingAttribute.Toughness );
		stats.Vision = GetAttributeBaseValue ( ProgressingAttribute.Vision );
		stats.WalkSpeed = GetAttributeBaseValue ( ProgressingAttribute.WalkSpeed );
		stats.AirWeakness 					= GetAttributeBaseValue( ProgressingAttribute.AirWeakness );
		stats.ElectricWeakness 				= GetAttributeBaseValue( ProgressingAttribute.ElectricWeakness );
		stats.FireWeakness 					= GetAttributeBaseValue( ProgressingAttribute.FireWeakness );
		stats.IceWeakness 					= GetAttributeBaseValue( ProgressingAttribute.IceWeakness );
		stats.PoisonWeakness 				= GetAttributeBaseValue( ProgressingAttribute.PoisonWeakness );
		return stats;
	}

	// Create ranges for enemies stats
	public DamageRanges GetSchemaEnemiesDamageRanges() {
		// Indices 0 and 1 are read directly here as the min and max damage slots, so those
		// attributes must keep those positions in the banks.
		return new DamageRanges( baseValue[ 0 ], increaseValue[ 0 ], baseValue[ 1 ], increaseValue[ 1 ] );
	}

	// Create ranges for enemies stats
	public Ranges AttributeToSchemaEnemiesRanges( ProgressingAttribute a ) {
		return new Ranges( baseValue[ (int)a ], increaseValue[ (int)a ] );
	}

	// Get a single base attribute value
	public float GetAttributeBaseValue( ProgressingAttribute a ) {
		return baseValue[ (int)a ];
	}

}
