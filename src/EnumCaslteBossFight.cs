/// <summary>
/// String-backed keys for the fight strategy's steps. The private constructor allows only these
/// four static instances, each named after its step.
/// </summary>
public class EnumCaslteBossFight : EnumStrategyStep 
{
	private EnumCaslteBossFight(string value) : base(value) 
	{
	}
	
	public static readonly EnumCaslteBossFight Summon = new EnumCaslteBossFight("Summon");
	public static readonly EnumCaslteBossFight RangedAttack = new EnumCaslteBossFight("RangedAttack");
	public static readonly EnumCaslteBossFight Jump = new EnumCaslteBossFight("Jump");
	public static readonly EnumCaslteBossFight Follow = new EnumCaslteBossFight("Follow");

}
