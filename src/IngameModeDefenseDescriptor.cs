/*
 * Lists defense waves as enemy groups, each spawned whole, plus the seconds between waves.
 * GetEnemyCount sums every group's specifications.
 */
using System;

[Serializable]
public class IngameModeDefenseDescriptor : IngameModeDescriptor
{
	public EnemyGroups  mobs;
	public float        timeBetweenWaves;

	public IngameModeDefenseDescriptor()
	{
		mobs = new EnemyGroups();
	}

	public override int GetEnemyCount()
	{
		int ret = 0;
		foreach (EnemyGroup group in mobs.descriptors)
		{
			ret += group.enemySpecifications.Count;
		}

		return ret;
	}
}
