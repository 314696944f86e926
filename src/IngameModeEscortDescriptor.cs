/*
 * Describes an escort quest as mobs, ambushes and the escorted character's stats. GetEnemyCount
 * sums both lists' enemy specifications, so two mobs of 3 and one ambush of 2 give 8.
 */
using UnityEngine;
using System;

[Serializable]
public class IngameModeEscortDescriptor : IngameModeDescriptor
{
	public Mobs mobs;
	public Ambushes ambushes;
	public SchemaTBTableEnemyAttributes.Stats escortedStats;

	public IngameModeEscortDescriptor()
	{
		mobs = new Mobs();
		ambushes = new Ambushes();
	}
	
	public override int GetEnemyCount()
	{
		int ret = 0;
		foreach (MobDescriptor mob in mobs.descriptors)
		{
			ret += mob.enemyGroup.enemySpecifications.Count;
		}
		foreach (AmbushDescriptor ambush in ambushes.descriptors)
		{
			ret += ambush.enemyGroup.enemySpecifications.Count;
		}
		
		return ret;
	}
}
