/*
 * Serializable quest preset data: mob and ambush entries that pair an x position with an enemy
 * group, barbarian versions of these, and wrappers holding their lists or a terrain descriptor.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MobDescriptor  {
	public float x;
	public EnemyGroup enemyGroup;

	/// <summary>
	/// This leaves x at 0 and enemyGroup null, as do the other parameterless constructors here.
	/// </summary>
	public MobDescriptor() {}

	public MobDescriptor( float x, EnemyGroup enemyGroup )
	{
		this.x = x;
		this.enemyGroup = enemyGroup;
	}
}

[Serializable]
public class AmbushDescriptor
{
	public float x;
	public EnemyGroup enemyGroup;
	public int direction;

	public AmbushDescriptor() { }

	public AmbushDescriptor( float x, EnemyGroup enemyGroup, int direction )
	{
		this.x = x;
		this.enemyGroup = enemyGroup;
		this.direction = direction;
	}

}

[Serializable]
public class Mobs {
	/// <summary>
	/// QuestPresetBuilderMobs edits this list directly as builders are added and destroyed.
	/// </summary>
	public List<MobDescriptor> descriptors;
}
[Serializable]
public class Ambushes
{
	public List<AmbushDescriptor> descriptors;
}

[Serializable]
public class TerrainDescriptorContainer {
	public TerrainDescriptor descriptor;
}

[Serializable]
public class BarbariansMobs
{
	public List<BarbarianMobDescriptor> descriptors;
}

[Serializable]
public class BarbarianMobDescriptor
{
	public float x;
	public BarbarianGroup enemyGroup;

	public BarbarianMobDescriptor() { }

	public BarbarianMobDescriptor(float x, BarbarianGroup enemyGroup)
	{
		this.x = x;
		this.enemyGroup = enemyGroup;
	}
}

[Serializable]
public class BarbarianGroups
{
	public List<BarbarianGroup> descriptors;
}
