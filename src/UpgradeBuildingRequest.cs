/*
 * Starts a timed upgrade of one building floor. The constructor charges the next level's regular
 * upgrade price up front. On success the floor's progress is set to a tiny nonzero ratio and its
 * clock restarts, builders are recounted, and mission progress is reported.
 */
using JsonFx.Json;
using SchemaUtils;
using System;

public class UpgradeBuildingRequest : SingleServerRequest
{
	private class Parameters
	{
		public string token;

		public BuildingType buildingType;

		public int floor;
	}

	private Parameters _parameters;

	public UpgradeBuildingRequest(BuildingType buildingType, int floor)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.buildingType = buildingType;
		_parameters.floor = floor;
		BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(_parameters.buildingType).GetFloorInfo(_parameters.floor);
		Upgradeable current = floorInfo.schemaBuildingFloors.current;
		SchemaTBTable.UpgradeableConsts buildingNextLvl = TBTable.Info.Building.GetBuildingNextLvl(current);
		CacheTeamInfo.Pay(buildingNextLvl.GetUpgradePrice(), useInventoryGold: false);
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/buildings/upgrade";
		return new WWWPostRequest(url, json);
	}

	protected override void UpdateCacheOnSuccess()
	{
		BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(_parameters.buildingType).GetFloorInfo(_parameters.floor);
		Upgradeable current = floorInfo.schemaBuildingFloors.current;
		// Sets progress to a tiny nonzero value and stamps the current UTC time in ticks.
		current.upgradeRatio = 1E-05f;
		floorInfo.lastUpdateTime = DateTime.UtcNow.Ticks;
		AnalyticsManager.Instance.Logger.LogBuildStart(_parameters.buildingType, _parameters.floor, current.level);
		CacheBuilders.RefreshBuildersCount();
		// The progress key combines floor and target level: floor 2 with current level 3 gives
		// 2*100 + 4 = 204.
		CacheMission.TryReportManagementProgress(_parameters.floor * 100 + (current.level + 1), _parameters.buildingType);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UpgradeBuildingRequest);
	}
}
