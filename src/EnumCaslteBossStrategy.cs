/*
 * String-named constants for the castle boss strategy steps, used as _steps keys; the private
 * constructor limits the values to these four static instances.
 */
using UnityEngine;

public class EnumCaslteBossStrategy : EnumStrategyStep
{
	EnumCaslteBossStrategy(string value) : base(value)
	{}
    public static readonly EnumCaslteBossStrategy BuildUpDefense = new EnumCaslteBossStrategy("BuildUpDefense");
	public static readonly EnumCaslteBossStrategy Attack = new EnumCaslteBossStrategy("Attack");
    public static readonly EnumCaslteBossStrategy RunAway = new EnumCaslteBossStrategy("RunAway");
    public static readonly EnumCaslteBossStrategy Ultimate = new EnumCaslteBossStrategy("Ultimate");
}
