public enum SkillId {
	/// <summary>
	/// Number counts the skills (8) and must stay after them.
	/// </summary>
	ArcherFireFlurry,
	CannonBombard,
	HealerMindControl,
	MeleeBerserker,
	MountedShield,
	PikemanPull,
	SummonerSummon,
	WizardSunshield,
	Number,
	Invalid
	// Listed by SkillController among the attack skills; it follows Invalid so that Number stays 8.
	, BludgeonerDoomBlade
}
