/*
 * Models buildings as arrays of per-floor upgrade levels whose static values come from TBTable.
 * SchemaBuildings keeps one array per building type, hands any of them out as base-typed wrappers
 * for code that treats buildings alike, and sums storage or hourly production over the floors of
 * the silver and stone buildings. The empty floor subclasses give each building its own wrapper
 * type.
 */
using System;

/// <summary>
/// Display texts for the current level and the next one.
/// </summary>
public class UpgradeDescription
{
	public string current;
	public string next;

	public UpgradeDescription(string current, string next)
	{
		this.current = current;
		this.next = next;
	}
}

public class UpgradeableWrapper<T> where T : Upgradeable
{
    public T current;

	public UpgradeableWrapper()
	{
	}

	public UpgradeableWrapper(T current)
	{
		this.current = current;
	}

	/// <summary>
	/// Looks up WarmasterResearches constants for the current level and the one after it, lets each
	/// fill its own description template, and returns both together.
	/// </summary>
	public UpgradeDescription ProcessDescriptions(string currentDescription, string nextDescription)
	{
		SchemaTBTable.UpgradeableConsts currentLevelConsts = TBTable.Info.WarmasterResearches.GetResearch(current);
        SchemaTBTable.UpgradeableConsts nextLevelConsts = TBTable.Info.WarmasterResearches.GetResearchNextLvl(current);
		currentDescription = currentLevelConsts.ProcessDescription(currentDescription);
		nextDescription = nextLevelConsts.ProcessDescription(nextDescription);
		return new UpgradeDescription(currentDescription, nextDescription);
	}
}

public class SchemaBuildings
{
	public UpgradeableWrapper<SchemaWarmasterFloor>[] Warmaster;
	public UpgradeableWrapper<SchemaPetshopFloor>[] Petshop;
	public UpgradeableWrapper<SchemaTavernFloor>[] Tavern;
	public UpgradeableWrapper<SchemaSilvermintFloor>[] Silvermint;
	public UpgradeableWrapper<SchemaStonecutterFloor>[] Stonecutter;

	public UpgradeableWrapper<SchemaArmoryFloor>[] Armory;
	public UpgradeableWrapper<SchemaBlacksmithFloor>[] Blacksmith;
	public UpgradeableWrapper<SchemaKeepFloor>[] Keep;	
	public UpgradeableWrapper<SchemaWarehouseFloor>[] Warehouse;

	public SchemaBuildings()
	{
	}

	/// <summary>
	/// Returns a new array of new wrappers around the same level objects, so editing a level
	/// through the result changes the stored one; a type with no case returns null.
	/// </summary>
	public UpgradeableWrapper<Upgradeable>[] GetSchemaBuildingFloorForBuildingType(BuildingType buildingType)
	{
		switch(buildingType)
		{
			case BuildingType.Armory:
				return ConvertToBaseArray(this.Armory);
			case BuildingType.Blacksmith:
				return ConvertToBaseArray(this.Blacksmith);						
			case BuildingType.Keep:
				return ConvertToBaseArray(this.Keep);
			case BuildingType.Petshop:
				return ConvertToBaseArray(this.Petshop);						
			case BuildingType.Silvermint:
				return ConvertToBaseArray(this.Silvermint);
			case BuildingType.Stonecutter:
				return ConvertToBaseArray(this.Stonecutter);
			case BuildingType.Tavern:
				return ConvertToBaseArray(this.Tavern);						
			case BuildingType.Warehouse:
				return ConvertToBaseArray(this.Warehouse);						
			case BuildingType.Warmaster:
				return ConvertToBaseArray(this.Warmaster);
		}
		return null;
	}
	
	/// <summary>
	/// An array of UpgradeableWrapper&lt;T&gt; cannot be cast to one of
	/// UpgradeableWrapper&lt;Upgradeable&gt; because generic classes are not covariant, so each
	/// element is rewrapped.
	/// </summary>
	private UpgradeableWrapper<Upgradeable>[] ConvertToBaseArray<T>(UpgradeableWrapper<T>[] original) where T : Upgradeable {
		return Array.ConvertAll(original, x => new UpgradeableWrapper<Upgradeable>(x.current));
	}
	
	/// <summary>
	/// Adds each floor's storage limit from the building table: silvermint floors with limits 500
	/// and 800 give 1300. Only Silvermint and Stonecutter are summed; other types give 0.
	/// </summary>
	public int GetTotalStorage (BuildingType buildingType)
	{
		int total = 0;
		
		switch(buildingType)
		{
			case BuildingType.Silvermint:				
				foreach(var floorLevel in this.Silvermint)
				{
					var consts = TBTable.Info.Building.GetBuilding(floorLevel.current) as SchemaTBTableBuilding.SchemaSilvermint;
					total += consts.storageLimitSilver;
				}
				break;
			case BuildingType.Stonecutter:				
				foreach(var floorLevel in this.Stonecutter)
				{
					var consts = TBTable.Info.Building.GetBuilding(floorLevel.current) as SchemaTBTableBuilding.SchemaStonecutter;
					total += consts.storageLimitStone;
				}
				break;
		}
		
		return total;
	}
	
	/// <summary>
	/// Same walk as GetTotalStorage but over production per hour; other types give 0.
	/// </summary>
	public float GetTotalProduction (BuildingType buildingType)
	{
		float total = 0;
		
		switch(buildingType)
		{
			case BuildingType.Silvermint:				
				foreach(var floorLevel in this.Silvermint)
				{
					var consts = TBTable.Info.Building.GetBuilding(floorLevel.current) as SchemaTBTableBuilding.SchemaSilvermint;
					total += consts.productionSilverPerHour;
				}
				break;
			case BuildingType.Stonecutter:				
				foreach(var floorLevel in this.Stonecutter)
				{
					var consts = TBTable.Info.Building.GetBuilding(floorLevel.current) as SchemaTBTableBuilding.SchemaStonecutter;
					total += consts.productionStonePerHour;
				}
				break;
		}
		return total;
	}
}

/// <summary>
/// Base of every floor and research level; NextLevel is always one above level, so 4 gives 5.
/// </summary>
public class Upgradeable
{
	public int level;
	public float upgradeRatio;
	
	public int NextLevel { get { return level + 1; } }
}

public class SchemaWarmasterFloor : Upgradeable
{
	public SchemaWarmasterFloor()
	{
	}
}

public class SchemaPetshopFloor : Upgradeable
{
	public SchemaPetshopFloor()
	{
	}
}

public class SchemaTavernFloor : Upgradeable
{
	
	public SchemaTavernFloor()
	{
	}
}

public class SchemaSilvermintFloor : Upgradeable
{
	public SchemaSilvermintFloor()
	{
	}
}

public class SchemaStonecutterFloor : Upgradeable
{
	public SchemaStonecutterFloor()
	{
	}
}

/// <summary>
/// Armory floors also carry a training record.
/// </summary>
public class SchemaArmoryFloor : Upgradeable
{
	public TrainHeroInfo training;
	
	public SchemaArmoryFloor()
	{
	}
}

public class SchemaBlacksmithFloor : Upgradeable
{
	public SchemaBlacksmithFloor()
	{
	}
}

/// <summary>
/// Keep floors also carry archer and catapult state.
/// </summary>
public class SchemaKeepFloor : Upgradeable
{
	public float addingArchersRatio;
	public int archerCount;
	public int addArchers;
	public bool catapultNeedsReload;
	public float reloadingCatapultRatio;
	
	public SchemaKeepFloor()
	{
	}
}

public class SchemaWarehouseFloor : Upgradeable
{
	public SchemaWarehouseFloor()
	{
	}
}

public class SchemaBazaarFloor : Upgradeable
{
	public SchemaBazaarFloor()
	{
	}
}
