/// <summary>
/// String-backed keys for the build-up-defenses strategy's steps. The private constructor limits
/// the instances to these four static fields, and each passes its name to EnumStrategyStep.
/// </summary>
public class EnumCaslteBossBuildUpDefenses : EnumStrategyStep
{
	private EnumCaslteBossBuildUpDefenses(string value) : base(value)
	{
	}
	
	public static readonly EnumCaslteBossBuildUpDefenses Summon = new EnumCaslteBossBuildUpDefenses("Summon");
	public static readonly EnumCaslteBossBuildUpDefenses Retreat = new EnumCaslteBossBuildUpDefenses("Retreat");
	public static readonly EnumCaslteBossBuildUpDefenses Regeneration = new EnumCaslteBossBuildUpDefenses("Regeneration");
	public static readonly EnumCaslteBossBuildUpDefenses RangedAttack = new EnumCaslteBossBuildUpDefenses("RangedAttack");
}
