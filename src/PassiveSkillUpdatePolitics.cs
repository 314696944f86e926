/// Used in special skill perks classes to define when the skill executes in the fight sequence
public enum PassiveSkillUpdatePolitics
{
	/// <summary>
	/// Pre runs before the damage or heal is applied, Pos after it.
	/// </summary>
	PreDamageTaken,
	PreDamageDone,
	PosDamageTaken,
	PosDamageDone,
	PreHealReceived,
	PosHealReceived,
	PreHealDone,
	PosHealDone,
	None
};
