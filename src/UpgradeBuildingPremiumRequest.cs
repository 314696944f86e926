/*
 * Buys an instant upgrade of one building floor. The constructor looks up the floor's next level
 * and charges its hurry price to the cache before anything is sent. The response is polled each
 * frame until deserialization completes. UpdateCacheOnSuccess then levels the building up, reloads
 * exchange ratios, sets the player level and logs analytics, skipping floor 0 of the blacksmith
 * and of the armory.
 */
using JsonFx.Json;
using SchemaUtils;
using System.Collections;

public class UpgradeBuildingPremiumRequest : SingleServerRequest
{
	public class Response
	{
		public SchemaBuildings buildings;

		public SchemaExchange exchange;

		public SchemaPlayer.PlayerLevel playerLevel;
	}

	private class Parameters
	{
		public string token;

		public BuildingType buildingType;

		public int floor;
	}

	private Parameters _parameters;

	private Response response;

	public UpgradeBuildingPremiumRequest(BuildingType buildingType, int floor)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.buildingType = buildingType;
		_parameters.floor = floor;
		BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(_parameters.buildingType).GetFloorInfo(_parameters.floor);
		SchemaTBTable.UpgradeableConsts buildingNextLvl = TBTable.Info.Building.GetBuildingNextLvl(floorInfo.schemaBuildingFloors.current);
		Price hurryUpgradePrice = buildingNextLvl.GetHurryUpgradePrice();
		// Creating the request charges the cache at once, before the server answers.
		CacheTeamInfo.Pay(hurryUpgradePrice, useInventoryGold: false);
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/buildings/upgrade/premium";
		return new WWWPostRequest(url, json);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		// Yields once per frame until the threaded deserializer reports done.
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		// The price is computed before LevelUpBuilding runs, so it comes from the pre-upgrade
		// level.
		BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(_parameters.buildingType).GetFloorInfo(_parameters.floor);
		SchemaTBTable.UpgradeableConsts buildingNextLvl = TBTable.Info.Building.GetBuildingNextLvl(floorInfo.schemaBuildingFloors.current);
		Price hurryUpgradePrice = buildingNextLvl.GetHurryUpgradePrice();
		CacheHomeCastle.LevelUpBuilding(_parameters.buildingType, _parameters.floor);
		CacheHomeCastle.NotifyExchangeRatiosReloaded(response.exchange);
		CacheTeamInfo.SetPlayerLevelAndPercentage(response.playerLevel.level, response.playerLevel.xpRatio);
		// Analytics are skipped only for the exact pairs blacksmith floor 0 and armory floor 0;
		// other floors of those buildings still log.
		if ((_parameters.buildingType != BuildingType.Blacksmith || _parameters.floor != 0) && (_parameters.buildingType != BuildingType.Armory || _parameters.floor != 0))
		{
			// The logged level is read after LevelUpBuilding has run.
			AnalyticsManager.Instance.Logger.LogBuildPremium(_parameters.buildingType, _parameters.floor, floorInfo.schemaBuildingFloors.current.level, hurryUpgradePrice.amount);
		}
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UpgradeBuildingPremiumRequest);
	}
}
