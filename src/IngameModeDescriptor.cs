/*
 * Serializable settings for one in-game mode: mode, stage, weather, level, terrain, loot and
 * timers, with the terrain bounds exposed as StartX and EndX. Subclasses add their enemy lists and
 * override GetEnemyCount, which sizes the loot slots. They may also override GetDescriptor to
 * rebuild themselves.
 */
using UnityEngine;

[System.Serializable]
public class IngameModeDescriptor
{
	public string			_id;

	public IngameMode       mode;
    public Stage			stage;
	public Weather			weather;
    public int              level;

	public TerrainDescriptorContainer terrainDescriptorContainer;

	public LootBag			loot;

	public int				totalResources;
	public float			totalTimeTofinish;
	public float			timeToCounterWarning;
	
	// Energy cost multiplier
	public float ratio;
	
	public string _missionId = string.Empty;

	public IngameModeDescriptor()
	{
		terrainDescriptorContainer = new TerrainDescriptorContainer();
	}
	
	public TerrainDescriptor TerrainDescriptor
	{
		get { return terrainDescriptorContainer.descriptor; }
		set { terrainDescriptorContainer.descriptor = value; }
	}
	
	public virtual IngameModeDescriptor GetDescriptor()
	{
		return this;
	}
	
	public float StartX
	{
		get { return this.TerrainDescriptor.StartX; }
	}
	
	public float EndX
	{
		get { return this.TerrainDescriptor.EndX; }
	}

	public string GetDebugDescriptionString()
	{
		return stage.ToString() + " - " + mode.ToString() + " Lv." + level;
	}

	public virtual int GetEnemyCount()
	{
		return 0;
	}

	public virtual bool RequiresStageLoading
	{
		get { return true; }
	}
	
	/// <summary>
	/// The default ignores the weather field and derives the weather from _id.
	/// </summary>
	public virtual Weather GetWeather()
	{
		return RandomizeWeather();
	}
	
	public virtual GameObject GetStagePrefab()
	{
		return PrefabBank.Instance.GetLevelPrefab(stage);
	}
	
	public virtual GameObject GetWeatherPrefab()
	{
		return PrefabBank.Instance.GetWeatherPrefab();
	}

	public virtual GameObject GetScreenEffectsPrefab()
	{
		return PrefabBank.Instance.GetScreenEffectsPrefab();
    }
    
    protected Weather RandomizeWeather()
	{
		// Seeding from the _id hash gives the same pick for the same hash, so a quest keeps its
		// weather across calls. Castle and forest stages choose from four weathers, Mountain from
		// three, and every other stage gets none.
		int seed = _id.GetHashCode() >> 3;
		
		switch (stage)
		{
			case Stage.Castle:
			case Stage.Forest:
			case Stage.ForestSub:
				return RandomExtended.ChoiceSeeded(new Weather[]
				{
					Weather.None,
					Weather.Rain,
					Weather.Fall,
					Weather.Night
				}, seed);
				
			case Stage.Mountain:
				return RandomExtended.ChoiceSeeded(new Weather[]
				{
					Weather.None,
					Weather.Rain,
					Weather.Night
				}, seed);

			case Stage.MountainSub:
			case Stage.IceLand:
			case Stage.IceLandSub:
			case Stage.Darkness:
			case Stage.DarknessSub:
			default:
				return Weather.None;
		}
	}
}
