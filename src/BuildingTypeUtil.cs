/*
 * Gives display names for building types and keeps per-floor upgrade bookkeeping.
 * BuildingBasicInfo wraps one BuildingFloorInfo per floor and records floor counts and the first
 * unbuilt floor. BuildingFloorInfo derives upgrade progress from upgradeRatio and a UTC tick stamp
 * in lastUpdateTime. When progress reaches 1, it levels the floor up through CacheHomeCastle and
 * reloads the buildings.
 */
using System;
using UnityEngine;

public class BuildingTypeUtil
{
    /// <summary>
    /// Nine types. GoldSeller and Bazaar have names in GetName but are not in this list.
    /// </summary>
    public static readonly BuildingType[] baseBuildings = new BuildingType[] { BuildingType.Tavern, BuildingType.Petshop, BuildingType.Blacksmith, BuildingType.Armory, BuildingType.Warehouse, BuildingType.Warmaster, BuildingType.Silvermint, BuildingType.Stonecutter, BuildingType.Keep };
    /// <summary>
    /// Returns null for any type not matched by the switch.
    /// </summary>
    public static string GetName(BuildingType buildingType)
    {
        switch (buildingType)
        {
            case BuildingType.Armory:
                return "Barracks";
            case BuildingType.Blacksmith:
                return "Blacksmith";
            case BuildingType.GoldSeller:
                return "Shop";
            case BuildingType.Keep:
                return "Keep";
            case BuildingType.Petshop:
                return "Pet Shop";
            case BuildingType.Silvermint:
                return "Silvermint";
            case BuildingType.Stonecutter:
                return "Stonecutter";
            case BuildingType.Tavern:
                return "Tavern";
            case BuildingType.Warehouse:
                return "Warehouse";
            case BuildingType.Warmaster:
                return "Warmaster";
            case BuildingType.Bazaar:
                return "Bazaar";
            default:
                return null;
        }
    }
}

public class BuildingBasicInfo
{
    public BuildingFloorInfo[] floors;

    public BuildingBasicInfo()
    {
    }
    public BuildingBasicInfo(UpgradeableWrapper<Upgradeable>[] floorArray, BuildingType buildingType)
    {
        // floorArray must be non-null. Its length sets both the array size and
        // GetTotalFloorNumber.
        int floorCount = floorArray.Length;
        floors = new BuildingFloorInfo[floorCount];

        GetTotalFloorNumber = floorCount;
        for (int floorIndex = 0; floorIndex < floorCount; floorIndex++)
        {
            // Reassigned on every pass, so after the loop it reflects only whether the last
            // floor's level is 0.
            this.CanBuildNewFloors = floorArray[floorIndex].current.level == 0;

            if (floorArray[floorIndex].current.level != 0)
            {
                // Ends as one more than the highest index with a nonzero level. Example: levels
                // [3,1,0] give 2; all zero leaves it at 0.
                GetFloorNumber = floorIndex + 1;
            }

            BuildingFloorInfo floorBui = new BuildingFloorInfo(buildingType, floorIndex);
            floorBui.schemaBuildingFloors = floorArray[floorIndex];

            // A positive upgradeRatio marks an upgrade in progress and stamps the current UTC
            // ticks. Otherwise -1 is stored, which IsUpgrading reads as not upgrading.
            if (floorBui.schemaBuildingFloors.current.upgradeRatio > 0)
            {
                floorBui.lastUpdateTime = DateTime.UtcNow.Ticks;
            }
            else
            {
                floorBui.lastUpdateTime = -1;
            }

            floors[floorIndex] = floorBui;
        }

        // FindIndex returns -1 when no floor has level 0.
        FloorIndexToBuild = Array.FindIndex<BuildingFloorInfo>(this.floors, delegate(BuildingFloorInfo obj) { return obj.schemaBuildingFloors.current.level == 0; });
    }

    public int GetFloorNumber
    {
        get;
        protected set;
    }

    public int GetTotalFloorNumber
    {
        get;
        protected set;
    }

    public bool CanBuildNewFloors
    {
        get;
        protected set;
    }

    public int FloorIndexToBuild 
    {
        get;
        protected set;
    }
    
    /// <summary>
    /// Only FloorIndexToBuild is recomputed. The other properties keep their constructor values.
    /// </summary>
    public void UpdateInfo()
    {
        FloorIndexToBuild = Array.FindIndex<BuildingFloorInfo>(this.floors, delegate(BuildingFloorInfo obj) { return obj.schemaBuildingFloors.current.level == 0; });
    }

    public BuildingFloorInfo GetFloorInfo(int floor)
    {
        // Plain array indexing, so an out-of-range floor throws IndexOutOfRangeException.
        return floors[floor];
    }

    public bool IsUpgrading()
    {
        foreach (BuildingFloorInfo floorInfo in floors)
        {
            if (floorInfo.IsUpgrading)
            {
                return true;
            }
        }

        return false;
    }
}

public class BuildingFloorInfo
{
    public UpgradeableWrapper<Upgradeable> schemaBuildingFloors;
    public long lastUpdateTime;
    private int _floor = -1;

    public BuildingFloorInfo(BuildingType buildingType, int floor)
    {
        this.BuildingType = buildingType;
        this._floor = floor;
    }

    public BuildingType BuildingType 
    {
        get;
        protected set ;
    }

    public bool IsUpgrading
    {
        get
        {
            // Any positive tick stamp counts as upgrading; -1 is the idle sentinel.
            return lastUpdateTime > 0;
        }
    }

    /// <summary>
    /// Not a pure getter. When the ratio returned by CentralCache is exactly 1, it clears the
    /// stamp, levels the floor up, reloads the buildings and returns 0.
    /// </summary>
    public float GetUpgradePercentage()
    {
        if (IsAtLastLevel())
        {
            return 0;
        }

        Upgradeable currentLevelData = this.schemaBuildingFloors.current;
        int secondsToFullResourceCount = TBTable.Info.Building.GetBuildingNextLvl(currentLevelData).UpgradeTimeInSeconds;

        float regeneratedPercentage = CentralCache.GetRatioRegenerated(this.schemaBuildingFloors.current.upgradeRatio, secondsToFullResourceCount, this.lastUpdateTime);

        if (regeneratedPercentage == 1)
        {
            this.lastUpdateTime = -1;
            regeneratedPercentage = 0;
            CacheHomeCastle.LevelUpBuilding(this.BuildingType, _floor);
            CacheHomeCastle.ReloadBuildings();
        }

        return regeneratedPercentage;
    }

    public int GetUpgradeTimeRemainingInSeconds()
    {
        if (IsAtLastLevel())
        {
            return 0;
        }

        Upgradeable currentLevelData = this.schemaBuildingFloors.current;
        int secondsToRegeneratedtoFullResourceCount = TBTable.Info.Building.GetBuildingNextLvl(currentLevelData).UpgradeTimeInSeconds;

        // Example: 600 seconds with 0.25 done gives ceil(600 × 0.75) = 450. If the percentage call
        // completes the upgrade, it returns 0, so this yields the full 600.
        return Mathf.CeilToInt(((float)secondsToRegeneratedtoFullResourceCount) * (1 - GetUpgradePercentage()));
    }

    public bool IsAtLastLevel()
    {
        Upgradeable currentLevelData = this.schemaBuildingFloors.current;
        // A null current level counts as not at the last level.
        return currentLevelData != null && currentLevelData.level >= TBTable.Info.Building.GetLastLvl(currentLevelData);
    }
}
