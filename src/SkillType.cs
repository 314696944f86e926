/// <summary>
/// Skill effect kinds, implicitly numbered by position from None (0) to Invalid (64). Inserting or
/// reordering a member shifts every later value, which matters wherever these numbers are stored or
/// compared.
/// </summary>
public enum SkillType
{
	/// <summary>
	/// None is 0, so an unset SkillType field defaults to it.
	/// </summary>
	None,
	KnockBack,
	ReflectDamage,			// <Skill.GetValue() == percent to reflect>
	Enrage,
	DamageOverTime,
	Slow,
	Stun,
	DrainLife,
	Silence,
	Stats,					// <Skill.GetValue() == returns affect_values[0]>
	ExplodeOnKill,
	Fear,
	ArmorReduction,
	DamageReduction,
	DamageIncrease,
	Haste,
	CriticalChanceIncrease,
	CriticalDamageIncrease,
	MagicalDamageIncrease,
	SpellDamageIncrease,
	ArmorIncrease,
	SilverFindIncrease,
	ItemFindIncrease,
	FoodFindIncrease,
	HPIncrease,				// <Skill.GetValue() == affect_values[0] -> percent to add>
	SpellDurationIncrease,
	SpellDamageReduction,
	SpellCooldownReduction,
	Block,
	BlockAttack,
	Dodge,
	MissileDamageReduction,
	MeleeDamageReduction,	// <Skill.GetValue() == percentage to reduce melee damage>
	ControlDuractionReduction,
	AttackSpeedIncrease,
	HP,						// <Skill.GetValue() == amount>
	Armor,					// <Skill.GetValue() == amount>
	Damage,					// <Skill.GetValue() == HP>
	AllyAttackSpeedIncrease,
	AllyDamageIncrease,
	AllyArmorIncrease,
	AllySpellDamageReduction,
	AllyReflectDamage,
	SpellImmunity,
	GroupHealing,
	RemoveDebuff,
	XPIncrease,
	BarbarianDamageBonus,
	GateDamageBonus,
	KillBonus,
	Regen,
	ActivatePet,
	RiskBonus,
	KillBonusDamage,
	BonusAllStats,
	/// <summary>
	/// The elemental armor kinds run from 55 to 60, with ArmorAll at 56 between Air and Electric.
	/// </summary>
	ArmorAir,
	ArmorAll,
	ArmorElectric,
	ArmorFire,
	ArmorIce,
	ArmorPoison,
	PhysicalDamageConversion,
	AllyMagicalArmorIncrease,
	ItemPhysicalDamageConversion,
	/// <summary>
	/// Invalid is 64, one past the last real kind, ItemPhysicalDamageConversion (63).
	/// </summary>
	Invalid,
}
