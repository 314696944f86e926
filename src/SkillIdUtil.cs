/// <summary>
/// Maps each character type to a fixed array of skill ids, and each skill id to a title and text
/// wrapped in a Description for the skill display mode. Both lookups are switches over constants,
/// and the per-type arrays are static readonly fields created once. GetSkillsForChar returns those
/// shared array instances directly, so a caller that writes into a returned array changes what
/// every later caller receives. Types or ids without a case are logged as an error or given
/// placeholder text instead of throwing.
/// </summary>
public static class SkillIdUtil
{
	/// <summary>
	/// Each array currently holds a single skill; readonly fixes only the field reference, not the
	/// array's elements.
	/// </summary>
	private static readonly SkillId[] archerSkills = new SkillId[]
	{
		SkillId.ArcherFireFlurry
	};
	private static readonly SkillId[] cannonSkills = new SkillId[]
	{
		SkillId.CannonBombard
	};
	private static readonly SkillId[] healerSkills = new SkillId[]
	{
		SkillId.HealerMindControl
	};
	private static readonly SkillId[] meleeSkills = new SkillId[]
	{
		SkillId.MeleeBerserker
	};
	private static readonly SkillId[] mountedSkills = new SkillId[]
	{
		SkillId.MountedShield
	};
	private static readonly SkillId[] pikemanSkills = new SkillId[]
	{
		SkillId.PikemanPull
	};
	private static readonly SkillId[] summonerSkills = new SkillId[]
	{
		SkillId.SummonerSummon
	};
	private static readonly SkillId[] wizardSkills = new SkillId[]
	{
		SkillId.WizardSunshield
	};

	/// <summary>
	/// Gets the skills for a character.
	/// </summary>
	/// <param name="type">Type.</param>
	public static SkillId[] GetSkillsForChar(CharType type)
	{
		// A CharType without a case logs an error and returns null, so callers must check for null
		// before iterating the result.
		switch (type)
		{
			case CharType.Archer:
				return SkillIdUtil.archerSkills;
			case CharType.Cannoneer:
				return SkillIdUtil.cannonSkills;
			case CharType.Healer:
				return SkillIdUtil.healerSkills;
			case CharType.Melee:
				return SkillIdUtil.meleeSkills;
			case CharType.Mounted:
				return SkillIdUtil.mountedSkills;
			case CharType.Pikeman:
				return SkillIdUtil.pikemanSkills;
			case CharType.Summoner:
				return SkillIdUtil.summonerSkills;
			case CharType.Wizard:
				return SkillIdUtil.wizardSkills;
			default:
				UnityEngine.Debug.LogError("GetSkillsForChar does not define a skill set for " + type);
				return null;
		}
	}

	/// <summary>
	/// Gets the skill description.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static Description GetSkillDescription(SkillId id)
	{
		// Every branch below, including default, assigns both strings, which is what lets the
		// return use them.
		string title;
		string description;
		switch (id)
		{
			case SkillId.ArcherFireFlurry:
				title = "Fire Rain";
				description = "The Archer shoots a voley of flaming arrows to the ground, setting an area on fire dealing 80% of his attack power for 4s.";
				break;
			case SkillId.CannonBombard:
				title = "Bombard";
				description = "The Cannoneer shoots an explosive shell that fragments dealing 100% of his attack damage and knockback to enemies.";
				break;
			case SkillId.HealerMindControl:
				title = "Confuse";
				description = "The Healer uses magic to control the mind of an enemy forcing it to fight as an ally for 10s.";
				break;
			case SkillId.MeleeBerserker:
				title = "Berserk";
				description = "The Fighter uses all his rage to gain 200% his attack speed for 7s.";
				break;
			case SkillId.MountedShield:
				title = "Iron Shout";
				description = "The Knight uses a powerful warcry to boost his allies defenses in 50% for 10s.";
				break;
			case SkillId.PikemanPull:
				title = "Pull";
				description = "The Pikeman uses a hookchain inside his spear to pull targets forcing them to fight in close range.";
				break;
			case SkillId.SummonerSummon:
				title = "Summon";
				description = "The Summoner uses her dark magic to summon forth a Monster to fight as an ally.";
				break;
			case SkillId.WizardSunshield:
				title = "Sunshield";
				description = "The Wizard uses the Sun's power to damage enemies and to creat a shield that enemies can't enter for 8s.";
				break;
			default:
				// Ids without a case use the enum member name as the title and a fixed placeholder
				// sentence as the description.
				title = id.ToString();
				description = " has no description so far.";
				break;
		}
		// All paths meet here, so every result is tagged with DescriptionArea.Mode.Skill.
		return new Description(DescriptionArea.Mode.Skill, title, description);
	}
}
