/*
 * Describes a barbarian battle as a list of mob descriptors. GetEnemyCount sums the enemy
 * specifications of every mob, so two mobs of 3 and 4 give 7.
 */
using UnityEngine;

public class IngameModeBarbarianDescriptor : IngameModeDescriptor
{
	public BarbariansMobs mobs;

	public IngameModeBarbarianDescriptor ()
	{
		mobs = new BarbariansMobs();
	}

	public override int GetEnemyCount()
	{
		int ret = 0;
		foreach (BarbarianMobDescriptor mob in mobs.descriptors)
		{
			ret += mob.enemyGroup.enemySpecifications.Count;
		}
		
		return ret;
	}
}
