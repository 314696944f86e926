/*
 * Serializable level data listing mob groups, each placed at an x position, and ambush groups.
 */
using System;

[Serializable]
public class IngameModeHackAndSlashDescriptor : IngameModeDescriptor
{
	public Mobs mobs;
	public Ambushes ambushes;

	public IngameModeHackAndSlashDescriptor() : base()
	{
		mobs = new Mobs();
		ambushes = new Ambushes();
	}

	/// <summary>
	/// Counts enemy specifications rather than groups: two mobs with 3 each plus one ambush with 2
	/// gives 8.
	/// </summary>
	public override int GetEnemyCount() {
		int enemyCount = 0;
		foreach (MobDescriptor mobDesc in mobs.descriptors)
		{
			enemyCount += mobDesc.enemyGroup.enemySpecifications.Count;
		}

		foreach(AmbushDescriptor ambush in ambushes.descriptors)
		{
			enemyCount += ambush.enemyGroup.enemySpecifications.Count;
		}
		return enemyCount;
	}

}
