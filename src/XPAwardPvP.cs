/*
 * The PvP award adds honor to the base award, and TotalHonor sums points and bonus, for example 10
 * + 5 = 15.
 */
using UnityEngine;

public class Honor
{
    public int honorPoints;
    public int honorBonus;
    public int TotalHonor { get { return honorPoints + honorBonus; } }
}

public class PVPXPAward : XPAward
{
	public enum VictoryType { DEFEAT, VICTORY_1K, VICTORY_2K, VICTORY_FULL }

	public Honor gainedHonor;
	
	public PVPXPAward()
	{
		
	}
}
