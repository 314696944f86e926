/// <summary>
/// String-backed keys for a retreat strategy. The private constructor limits the instances to these
/// three static fields, each passing its name to the base type.
/// </summary>
public class EnumCaslteBossRetreat : EnumStrategyStep 
{
	private EnumCaslteBossRetreat(string value) : base(value) 
	{
	}
	
	public static readonly EnumCaslteBossRetreat RunAway = new EnumCaslteBossRetreat("RunAway");
	public static readonly EnumCaslteBossRetreat Retreat = new EnumCaslteBossRetreat("Retreat");
	public static readonly EnumCaslteBossRetreat RangedAttack = new EnumCaslteBossRetreat("RangedAttack");

}
