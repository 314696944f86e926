/*
 * Describes a carry quest as two passes of mobs and ambushes plus a guardian group. GetEnemyCount
 * adds the enemy specifications of all five lists, so the loot slots also cover the second pass
 * that spawns later.
 */
using System;

[Serializable]
public class IngameModeCarryDescriptor : IngameModeDescriptor
{
	public Mobs         mobsFirstPass;
	public Ambushes		ambushesFirstPass;
	public Mobs         mobsSecondPass;
	public Ambushes		ambushesSecondPass;
	/// <summary>
	/// IngameModeCarry.SpawnGuardians spawns only the first entry, while GetEnemyCount counts every
	/// entry.
	/// </summary>
	public Mobs  		mobGuardians;

	public IngameModeCarryDescriptor()
	{
		mobsFirstPass = new Mobs();
		mobsSecondPass = new Mobs();
		
		ambushesFirstPass = new Ambushes();
		ambushesSecondPass = new Ambushes();

		mobGuardians = new Mobs();
	}
	
	public override int GetEnemyCount()
	{
		int ret = 0;
		foreach (MobDescriptor mob in mobsFirstPass.descriptors)
		{
			ret += mob.enemyGroup.enemySpecifications.Count;
		}
		foreach (AmbushDescriptor ambush in ambushesFirstPass.descriptors)
		{
			ret += ambush.enemyGroup.enemySpecifications.Count;
		}

		foreach (MobDescriptor mob in mobsSecondPass.descriptors)
		{
			ret += mob.enemyGroup.enemySpecifications.Count;
		}

		foreach (AmbushDescriptor ambush in ambushesSecondPass.descriptors)
		{
			ret += ambush.enemyGroup.enemySpecifications.Count;
		}

		foreach (MobDescriptor mob in mobGuardians.descriptors)
		{
			ret += mob.enemyGroup.enemySpecifications.Count;
		}

		return ret;
	}
}
