/// <summary>
/// Names the slots of a CharLevelProgression bank as the enemy table fills them. Each value is the
/// matching ProgressingAttribute, so both enums index the same arrays; Length is the bank size.
/// </summary>
public enum LevelAttribute
{
	MinDamage = ProgressingAttribute.MinDamage,
	MaxDamage = ProgressingAttribute.MaxDamage,
	Armor = ProgressingAttribute.Armor,
	AttackDistance = ProgressingAttribute.AttackDistance,
	AttackSpeed = ProgressingAttribute.AttackSpeed,
	Critical = ProgressingAttribute.Critical,
	Dodge = ProgressingAttribute.Dodge,
	Life = ProgressingAttribute.MaxLife,
	Toughness = ProgressingAttribute.Toughness,
	WalkSpeed = ProgressingAttribute.WalkSpeed,
	Vision = ProgressingAttribute.Vision,
	AirWeakness = ProgressingAttribute.AirWeakness,
	ElectricWeakness = ProgressingAttribute.ElectricWeakness,
	FireWeakness = ProgressingAttribute.FireWeakness,
	IceWeakness = ProgressingAttribute.IceWeakness,
	PoisonWeakness = ProgressingAttribute.PoisonWeakness,
	MagicalMeleeMinDamage = ProgressingAttribute.MinMagicalDamage,
	MagicalMeleeMaxDamage = ProgressingAttribute.MaxMagicalDamage,
	Length = ProgressingAttribute.Number
}
