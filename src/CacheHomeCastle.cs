/*
 * Gives read and write access to the home castle data stored in CentralCache.info: buildings,
 * researches, blacksmith skills and exchange ratios. It also tracks whether building data is stale
 * and which upgrade requests are still in flight. Buildings follow a cycle: ReloadBuildings or
 * SetDirty marks them dirty, the loaded schema comes back through NotifyBuildingsReloaded, and
 * that clears the flag and replaces the data. While the data is dirty, the ongoing-upgrade queries
 * return an Invalid placeholder instead of reading it. Level-up methods change the cached levels
 * locally and then refresh the dependent caches: bank limits, mercenaries, PVP timers, crafting
 * and missions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CacheHomeCastle
{
    private static Boolean dirtyBuildings               = true;
    /// <summary>
    /// Incremented each time reloaded building data replaces the cache, so consumers can spot a
    /// change by comparing numbers.
    /// </summary>
    private static Int32 buildingInfoVersion             = 0;
    private static Boolean dirtyResearches               = false;
    /// <summary>
    /// Upgrade requests registered through AddRequest; AskRequestPermission checks them and
    /// SetDirty clears them.
    /// </summary>
    private static List<ServerRequest> _currentRequests   = new List<ServerRequest>();

    public static CurrencyConversionTable GetCurrencyConversionTable()
    {
        return new CurrencyConversionTable();
    }

    /// <summary>
    /// Only the first upgrade request in the list (normal or premium) decides the answer. If it has
    /// completed, it is removed and permission is granted. If it is still pending, permission is
    /// denied. When the list has no upgrade request, permission is granted. The building type
    /// argument is not consulted.
    /// </summary>
    public static Boolean AskRequestPermission(BuildingType type)
    {
        for(int i = 0; i < _currentRequests.Count; ++i)
        {
            if (_currentRequests[i] is UpgradeBuildingRequest)
            {
                if((_currentRequests[i] as UpgradeBuildingRequest).IsComplete())
                {
                    _currentRequests.Remove(_currentRequests[i]);
                    return true;
                }
                return false;
            }

            if(_currentRequests[i] is UpgradeBuildingPremiumRequest)
            {
                if ((_currentRequests[i] as UpgradeBuildingPremiumRequest).IsComplete())
                {
                    _currentRequests.Remove(_currentRequests[i]);
                    return true;
                }
                return false;
            }
        }

        return true;
    }

    public static void AddRequest(ServerRequest request)
    {
        _currentRequests.Add(request);
    }

    #region Buildings
    private static CompleteTeamInfo Info
    {
        get { return CentralCache.info; }
    }

    /// <summary>
    /// Besides marking buildings stale, this forgets every tracked request, so a later permission
    /// check grants right away.
    /// </summary>
    public static void SetDirty()
    {
        dirtyBuildings = true;
        _currentRequests.Clear();
    }

    public static Boolean AreBuildingsDirty()
    {
        return dirtyBuildings;
    }

    public static Int32 GetBuildingInfoVersion()
    {
        return buildingInfoVersion;
    }

    /// <summary>
    /// Returns null when team info or its building info is missing. Callers below that chain
    /// further calls straight onto the result expect the buildings to be loaded.
    /// </summary>
    public static BuildingBasicInfo GetBuildingBasicInfo(BuildingType building)
    {
        return Info == null || Info.completeBuildingsInfo == null ? null : Info.completeBuildingsInfo.GetBasicInfoByType(building);
    }

    public static Boolean IsBuildingBuilt(BuildingType building, Int32 floor = 0)
    {
        BuildingFloorInfo bfi = GetBuildingBasicInfo(building).GetFloorInfo(floor);
        return bfi.schemaBuildingFloors.current.level > 0;
    }

    public static SchemaBuildings GetBuildingSpecificInfos()
    {
        return Info.completeBuildingsInfo.GetSpecificInfo(); 
    }

    /// <summary>
    /// Returns the type of the first ongoing upgrade that is not Invalid. While buildings are dirty
    /// the list holds only the Invalid placeholder, so this returns Invalid.
    /// </summary>
    public static BuildingType GetBuildingOnUpgrade()
    {
        BuildingType building = BuildingType.Invalid;
        List<BuildingUpgradeOngoing> upgrades = GetBuildingsUpgradeOngoing();
        if(upgrades != null && upgrades.Count > 0)
        {
            foreach(BuildingUpgradeOngoing upgrade in upgrades)
            {
                if(upgrade.buildingType != BuildingType.Invalid)
                {
                    building = upgrade.buildingType;
                    break;
                }
            }
        }

        return building;
    }

    /// <summary>
    /// While dirty, returns a single placeholder (Invalid, -1, -1). Otherwise it scans every floor
    /// of each base building. A floor counts as upgrading when it is below its last level and its
    /// upgrade percentage is above 0. For example, Tavern floor 0 at level 2 with 40% done gives
    /// (Tavern, 0, 3). When nothing is upgrading the result is null, not an empty list.
    /// </summary>
    public static List<BuildingUpgradeOngoing> GetBuildingsUpgradeOngoing()
    {
        List<BuildingUpgradeOngoing> result = null;

        if (dirtyBuildings)
        {
            result = new List<BuildingUpgradeOngoing>();
            result.Add(new BuildingUpgradeOngoing(BuildingType.Invalid, -1, -1));
        }
        else
        {
            BuildingType building = BuildingType.Invalid;
            Int32 floor = -1;
            int nextLevel = -1;
            BuildingUpgradeOngoing buo = null;

            foreach (BuildingType type in BuildingTypeUtil.baseBuildings)
            {
                BuildingBasicInfo bbi = GetBuildingBasicInfo(type);
                for (int i = 0; i < bbi.GetTotalFloorNumber; ++i)
                {
                    if (!bbi.GetFloorInfo(i).IsAtLastLevel() && bbi.GetFloorInfo(i).GetUpgradePercentage() > 0f)
                    {
                        building = type;
                        floor = i;
                        nextLevel = bbi.GetFloorInfo(i).schemaBuildingFloors.current.level + 1;
                        if (building != BuildingType.Invalid)
                        {
                            buo = new BuildingUpgradeOngoing(building, floor, nextLevel);
                            if(result == null)
                            {
                                result = new List<BuildingUpgradeOngoing>();
                            }
                            result.Add(buo);
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Marks the buildings dirty before queuing the load. The flag is cleared only when the
    /// response reaches NotifyBuildingsReloaded.
    /// </summary>
    public static void ReloadBuildings()
    {
        dirtyBuildings = true;
        LoadBuildingsRequest request = new LoadBuildingsRequest();
        RequestQueue.Instance.Add(request);
    }

    public static void NotifyBuildingsLoaded()
    {
        dirtyBuildings = false;
    }

    public static void NotifyBuildingsReloaded(SchemaBuildings schemaBuildings)
    {
        NotifyBuildingsLoaded();
        CompleteBuildingsInfo newBuildingsInfo = new CompleteBuildingsInfo(schemaBuildings);

        // The old Tavern level is compared with the new one before the cache is replaced. A higher
        // level marks the mercenary cache dirty. The comparison is skipped on the first load, when
        // there is no old data.
        if (Info.completeBuildingsInfo != null)
        {
            int hospitalLevel = Info.completeBuildingsInfo.GetBasicInfoByType(BuildingType.Tavern).GetFloorInfo(0).schemaBuildingFloors.current.level;
            int hospitalNewLevel = newBuildingsInfo.GetBasicInfoByType(BuildingType.Tavern).GetFloorInfo(0).schemaBuildingFloors.current.level;

            if (hospitalLevel < hospitalNewLevel)
                CacheMercenaries.SetDirty();
        }

        // Bank limits and the full-collector time are recalculated from the new data. The version
        // is bumped last so that anyone who sees the new number also sees the updated limits.
        Info.completeBuildingsInfo = newBuildingsInfo;
        Info.BuildBankLimits(schemaBuildings);
        CacheTeamInfo.RecalculateFullCollectorTime();
        buildingInfoVersion++;
    }

    /// <summary>
    /// Applies a finished upgrade locally: the level goes up by one, progress is reset to 0 and
    /// lastUpdateTime is set to -1. Then the derived state is refreshed. Raising the Tavern also
    /// marks mercenaries dirty, and the new level is reported to mission progress.
    /// </summary>
    public static void LevelUpBuilding(BuildingType building, Int32 floor)
    {
        if (building == BuildingType.Tavern)
        {
            CacheMercenaries.SetDirty();
        }

        BuildingBasicInfo bbi = Info.completeBuildingsInfo.GetBasicInfoByType(building);
        bbi.GetFloorInfo(floor).lastUpdateTime = -1;
        bbi.GetFloorInfo(floor).schemaBuildingFloors.current.level++;
        bbi.GetFloorInfo(floor).schemaBuildingFloors.current.upgradeRatio = 0f;
        bbi.UpdateInfo();

        Info.UpdateBankLimits();

        CachePVP.SetAddArcherTimestampToNow();
        CachePVP.SetCatapultReloadTimestampToNow();
        CacheCrafting.ReloadCraftingExpectations();
        CacheMission.TryReportManagementProgress((uint)bbi.GetFloorInfo(floor).schemaBuildingFloors.current.level, building);
    }

    public static Boolean CanBuild(BuildingType building, Int32 floor)
    {
        // Requires building data to be loaded; the Keep's first floor sets the limits for the
        // other buildings.
        Int32 keepLevel = GetBuildingBasicInfo(BuildingType.Keep).GetFloorInfo(0).schemaBuildingFloors.current.level;

        switch(building)
        {
            case BuildingType.Tavern:
            case BuildingType.Petshop:
            case BuildingType.Blacksmith:
            case BuildingType.Armory:
            case BuildingType.Warmaster:
                // Production buildings need the Keep to reach the table's minimum level for that
                // building and floor.
                return (keepLevel >= TBTable.Info.Building.GetKeepMinLevel(building, floor));
            case BuildingType.Warehouse:
                {
                    Upgradeable upgradeable = GetBuildingSpecificInfos().Keep[0].current;
                    SchemaTBTableBuilding.SchemaKeep tbKeep = TBTable.Info.Building.GetBuilding(upgradeable) as SchemaTBTableBuilding.SchemaKeep;
                    // For Warehouse, Silvermint and Stonecutter, the floor index must be below the
                    // quantity the current Keep level allows. With a warehouseQuantity of 2,
                    // floors 0 and 1 can be built. Any building type not listed here is always
                    // allowed.
                    return floor < tbKeep.warehouseQuantity;
                }
            case BuildingType.Silvermint:
                {
                    Upgradeable upgradeable = GetBuildingSpecificInfos().Keep[0].current;
                    SchemaTBTableBuilding.SchemaKeep tbKeep = TBTable.Info.Building.GetBuilding(upgradeable) as SchemaTBTableBuilding.SchemaKeep;
                    return floor < tbKeep.silvermintQuantity;
                }
            case BuildingType.Stonecutter:
                {
                    Upgradeable upgradeable = GetBuildingSpecificInfos().Keep[0].current;
                    SchemaTBTableBuilding.SchemaKeep tbKeep = TBTable.Info.Building.GetBuilding(upgradeable) as SchemaTBTableBuilding.SchemaKeep;
                    return floor < tbKeep.stonecutterQuantity;
                }
            default:
                return true;
        }
    }

    /// <summary>
    /// A building can be upgraded only while its level is strictly below the Keep's. With the Keep
    /// at 5, a level 5 building returns false.
    /// </summary>
    public static Boolean CanUpgrade(BuildingType building, Int32 floor = 0)
    {
        Int32 keepLevel = GetBuildingBasicInfo(BuildingType.Keep).GetFloorInfo(0).schemaBuildingFloors.current.level;
        Int32 buildingLevel = GetBuildingBasicInfo(building).GetFloorInfo(floor).schemaBuildingFloors.current.level;
        return buildingLevel < keepLevel;
    }
    #endregion

    #region Researches
    public static Boolean AreResearchesDirty()
    {
        return dirtyResearches;
    }

    /// <summary>
    /// Returns null when team info or research info is missing, like GetBuildingBasicInfo.
    /// </summary>
    public static ResearchBasicInfo GetResearchBasicInfo(WarmasterResearch research)
    {
        return Info == null || Info.completeResearchInfo == null ? null : Info.completeResearchInfo.GetBasicInfoByType(research);
    }

    public static SchemaResearches GetResearchSpecificInfos()
    {
        return Info.completeResearchInfo.GetSpecificInfo();
    }

    /// <summary>
    /// Returns a placeholder with Invalid while researches are dirty. Otherwise it returns the
    /// first research with upgrade progress above 0, or null if none has any.
    /// </summary>
    public static ResearchUpgradeOngoing GetResearchUpgradeOngoing()
    {
        if (dirtyResearches)
            return new ResearchUpgradeOngoing(WarmasterResearch.Invalid);

        foreach (WarmasterResearch research in WarmasterResearchUtil.researches)
        {
            ResearchBasicInfo rbi = GetResearchBasicInfo(research);
            if (rbi.GetUpgradePercentage() > 0f)
            {
                return new ResearchUpgradeOngoing(research);
            }
        }

        return null;
    }

    public static void ReloadResearches()
    {
        LoadResearchesRequest request = new LoadResearchesRequest();
        RequestQueue.Instance.Add(request);
    }

    /// <summary>
    /// Replaces the research data with the loaded schema and clears the dirty flag.
    /// </summary>
    public static void NotifyResearchesReloaded(SchemaResearches schemaResearches)
    {
        dirtyResearches = false;
        Info.completeResearchInfo = new CompleteResearchInfo(schemaResearches);
    }

    /// <summary>
    /// Applies a finished research locally, the same way as LevelUpBuilding: level up by one,
    /// progress reset to 0, lastUpdateTime set to -1.
    /// </summary>
    public static void LevelUpResearch(WarmasterResearch research)
    {
        Info.completeResearchInfo.GetBasicInfoByType(research).lastUpdateTime = -1;
        Info.completeResearchInfo.GetBasicInfoByType(research).schemaResearch.current.level++;
        Info.completeResearchInfo.GetBasicInfoByType(research).schemaResearch.current.upgradeRatio = 0f;
    }
    #endregion

    #region BlacksmithSkillInformation
    public static CompleteBlacksmithSkills GetCompleteBlacksmithSkills()
    {
        return Info.blacksmithSkills;
    }

    /// <summary>
    /// Copies the award's final level and XP onto the skill for the given equipment slot.
    /// </summary>
    public static void UpdateBlacksmithSkills(XPAwardForChar xpAward, EquipSlot slot)
    {
        BlacksmithSkill skill = GetCompleteBlacksmithSkills().FromSlot(slot);
        skill.level = xpAward.final.level;
        skill.xpRatio = xpAward.final.xp;
    }
    #endregion
    
    #region Exchange
    public static void NotifyExchangeRatiosReloaded(SchemaExchange schemaExchange)
    {
        Info.exchangeRatios = schemaExchange;
    }

    public static SchemaExchange GetExchangeRatios()
    {
        return Info.exchangeRatios;
    }
    #endregion

    #region Speedup
    public static float GetHurryGoldCostPerSecond()
    {
        return TBTable.Info.Speedup.GetHurryGoldPerSecond();
    }
    #endregion
}

/// <summary>
/// Describes one floor being upgraded. The dirty-state placeholder uses Invalid with -1 for floor
/// and nextLevel.
/// </summary>
public class BuildingUpgradeOngoing
{
    public BuildingType buildingType;
    public Int32 floor;
    public Int32 nextLevel;

    public BuildingUpgradeOngoing(BuildingType buildingType, Int32 floor, Int32 nextLevel)
    {
        this.buildingType = buildingType;
        this.floor = floor;
        this.nextLevel = nextLevel;
    }
}

public class ResearchUpgradeOngoing
{
    public WarmasterResearch research;
    public ResearchUpgradeOngoing(WarmasterResearch research)
    {
        this.research = research;
    }
}
