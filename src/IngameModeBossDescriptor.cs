/*
 * Holds a boss quest's mobs and can rebuild itself from level, stage and weather.
 */
using System;

[Serializable]
public class IngameModeBossDescriptor : IngameModeDescriptor
{
	public Mobs mobs;

	public IngameModeBossDescriptor()
	{
		mobs = new Mobs();
	}

	public override IngameModeDescriptor GetDescriptor()
	{
		// The rebuilt descriptor takes this one's _id, so the quest identity carries over.
		IngameModeDescriptor descriptor = ServerQuestCreator.InitBossQuest(level, stage, weather);
		descriptor._id = _id;
		return descriptor;
	}

	public override int GetEnemyCount()
	{
		int ret = 0;
		foreach (MobDescriptor mob in mobs.descriptors)
		{
			ret += mob.enemyGroup.enemySpecifications.Count;
		}
		
		return ret;
	}
}
