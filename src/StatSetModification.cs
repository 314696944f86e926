/// <summary>
/// "Temporary" Structure to be used during the evaluation of effects that affect a statSet
/// </summary>
public class StatSetModification
{
	public float damageFactor;					// multiplies tha damage
	public DamageConversionSet damageConversion;								// adds to the generated damge the sum of (hits*list element)
	/// <summary>
	/// Per-element factors kept as their own object, so Copy and + go through that object's own
	/// Copy and + operator.
	/// </summary>
	public ElementalDamageFactorSet elementalDamageFactorSet;

	/// <summary>
	/// Factor fields start at 0 and + simply adds them, so stacking two modifications of 0.1 gives
	/// 0.2, not 1.1 × 1.1.
	/// </summary>
	public float maxLifeFactor;
	public float armorFactor;
	
	public float armorAirFlat;
	public float armorElectricFlat;
	public float armorFireFlat;
	public float armorIceFlat;
	public float armorPoisonFlat;
	
	/// <summary>
	/// Critical, dodge and find values are the Flat kind; like every other field here, they combine
	/// by plain addition in +.
	/// </summary>
	public float criticalChanceFlat;
	public float criticalDamageFlat;

	public float attackSpeedFactor;
	public float dodgeChanceFlat;
	public float walkSpeedFactor;
	public float skillDamageIncreaseFactor;
	public float skillCooldownReductionFactor;
	public float skillDurationFactor;

	public float findFoodFlat;
	public float findGoldFlat;
	public float findItemsFlat; 
	
	public float skillResistenceFactor;
	public float meleeResistenceFactor;
	public float projectileResistenceFactor;
	public float controlTimeResistenceFactor;
	
	/// <summary>
	/// Builds an identity value: every float is 0 and both sets are new objects, so adding it to
	/// another modification leaves every float field of that one unchanged.
	/// </summary>
	public StatSetModification()
	{
		damageFactor = 0;
		damageConversion = new DamageConversionSet();
		elementalDamageFactorSet = new ElementalDamageFactorSet();
		maxLifeFactor = 0;
		armorFactor = 0;
		armorAirFlat = 0;
		armorElectricFlat = 0;
		armorFireFlat = 0;
		armorIceFlat = 0;
		armorPoisonFlat = 0;
		criticalChanceFlat = 0;
		criticalDamageFlat = 0;
		attackSpeedFactor = 0;
		dodgeChanceFlat = 0;
		walkSpeedFactor = 0;
		skillDamageIncreaseFactor = 0;
		skillCooldownReductionFactor = 0;
		skillDurationFactor = 0;
		findFoodFlat = 0;
		findGoldFlat = 0;
		findItemsFlat = 0;
        skillResistenceFactor = 0;
        meleeResistenceFactor = 0;
        projectileResistenceFactor = 0;
        controlTimeResistenceFactor = 0;
	}
	
	/// <summary>
	/// Floats are copied by value, and the two set fields are replaced by the results of their own
	/// Copy calls instead of sharing this instance's references.
	/// </summary>
	public StatSetModification Copy()
	{
		// Starting from a fresh instance means any field not assigned below silently stays 0, so a
		// new field must be added to the constructor, Copy and + alike.
		StatSetModification copy = new StatSetModification();
		
		copy.damageFactor = damageFactor;
		copy.damageConversion = damageConversion.Copy();
		copy.elementalDamageFactorSet = elementalDamageFactorSet.Copy();
		copy.maxLifeFactor = maxLifeFactor;
		copy.armorFactor = armorFactor;
		copy.armorAirFlat = armorAirFlat;
		copy.armorElectricFlat = armorElectricFlat;
		copy.armorFireFlat = armorFireFlat;
		copy.armorIceFlat = armorIceFlat;
		copy.armorPoisonFlat = armorPoisonFlat;
		copy.criticalChanceFlat = criticalChanceFlat;
		copy.criticalDamageFlat = criticalDamageFlat;
		copy.attackSpeedFactor = attackSpeedFactor;
		copy.dodgeChanceFlat = dodgeChanceFlat;
		copy.walkSpeedFactor = walkSpeedFactor;
		copy.skillDamageIncreaseFactor = skillDamageIncreaseFactor;
		copy.skillCooldownReductionFactor = skillCooldownReductionFactor;
		copy.skillDurationFactor = skillDurationFactor;
		copy.findFoodFlat = findFoodFlat;
		copy.findGoldFlat = findGoldFlat;
		copy.findItemsFlat = findItemsFlat;
		copy.skillResistenceFactor = skillResistenceFactor;
		copy.meleeResistenceFactor = meleeResistenceFactor;
		copy.projectileResistenceFactor = projectileResistenceFactor;
		copy.controlTimeResistenceFactor = controlTimeResistenceFactor;

		return copy;
	}
	
	/// <summary>
	/// Combines two modifications field by field into a new object without writing to either
	/// operand's fields; for example, damageFactor 0.2 plus 0.3 gives 0.5. Neither operand may be
	/// null, since every field is read from both.
	/// </summary>
	public static StatSetModification operator+ (StatSetModification s1, StatSetModification s2)
	{
		StatSetModification sum = new StatSetModification();
		
		sum.damageFactor = s1.damageFactor + s2.damageFactor;
		// The result holds whatever object the sets' + operators return, rather than either
		// operand's set.
		sum.damageConversion = s1.damageConversion + s2.damageConversion;
		sum.elementalDamageFactorSet = s1.elementalDamageFactorSet + s2.elementalDamageFactorSet;
		sum.maxLifeFactor = s1.maxLifeFactor + s2.maxLifeFactor;
		sum.armorFactor = s1.armorFactor + s2.armorFactor;
		sum.armorAirFlat = s1.armorAirFlat + s2.armorAirFlat;
		sum.armorElectricFlat = s1.armorElectricFlat + s2.armorElectricFlat;
		sum.armorFireFlat = s1.armorFireFlat + s2.armorFireFlat;
		sum.armorIceFlat = s1.armorIceFlat + s2.armorIceFlat;
		sum.armorPoisonFlat = s1.armorPoisonFlat + s2.armorPoisonFlat;
		sum.criticalChanceFlat = s1.criticalChanceFlat + s2.criticalChanceFlat;
		sum.criticalDamageFlat = s1.criticalDamageFlat + s2.criticalDamageFlat;
		sum.attackSpeedFactor = s1.attackSpeedFactor + s2.attackSpeedFactor;
		sum.dodgeChanceFlat = s1.dodgeChanceFlat + s2.dodgeChanceFlat;
		sum.walkSpeedFactor = s1.walkSpeedFactor + s2.walkSpeedFactor;
		sum.skillDamageIncreaseFactor = s1.skillDamageIncreaseFactor + s2.skillDamageIncreaseFactor;
		sum.skillCooldownReductionFactor = s1.skillCooldownReductionFactor + s2.skillCooldownReductionFactor;
		sum.skillDurationFactor = s1.skillDurationFactor + s2.skillDurationFactor;
		sum.findFoodFlat = s1.findFoodFlat + s2.findFoodFlat;
		sum.findGoldFlat = s1.findGoldFlat + s2.findGoldFlat;
		sum.findItemsFlat = s1.findItemsFlat + s2.findItemsFlat;
		sum.skillResistenceFactor = s1.skillResistenceFactor + s2.skillResistenceFactor;
		sum.meleeResistenceFactor = s1.meleeResistenceFactor + s2.meleeResistenceFactor;
		sum.projectileResistenceFactor = s1.projectileResistenceFactor + s2.projectileResistenceFactor;
		sum.controlTimeResistenceFactor = s1.controlTimeResistenceFactor + s2.controlTimeResistenceFactor;

		return sum;
	}
}
