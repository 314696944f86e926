/// <summary>
/// String-backed keys for the surrounded-handling steps. The private constructor allows only these
/// two static instances.
/// </summary>
public class EnumCaslteBossHandleSurrounded : EnumStrategyStep 
{
	private EnumCaslteBossHandleSurrounded(string value) : base(value) 
	{
	}
	
	public static readonly EnumCaslteBossHandleSurrounded EvadeSurrounded = new EnumCaslteBossHandleSurrounded("EvadeSurrounded");
	public static readonly EnumCaslteBossHandleSurrounded StageEnd = new EnumCaslteBossHandleSurrounded("StageEnd");
}
