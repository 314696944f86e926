/*
 * Finishes one building floor upgrade instantly. The constructor already deducts the price from
 * the cached team info, and the POST sends building type, floor and cost. The reply carries new
 * exchange ratios and the player level. On success the cache levels up the building, applies those
 * values, logs the hurry outside the home castle tutorial and recounts the builders.
 */
using UnityEngine;
using System.Collections;
using JsonFx.IO;
using JsonFx.Json;
using System.Collections.Generic;

public class HurryBuildingRequest : SingleServerRequest 
{
	public class Response
	{
		public SchemaExchange 				exchange;
		public SchemaPlayer.PlayerLevel 	playerLevel;
	}

	private class Parameters
	{
		public string 		token;
		public BuildingType buildingType;
		public int floor;
		public int cost;
	}

	private Parameters				_parameters;
	private HurryBuildingRequest.Response response;
	private Price					price;
	
	public HurryBuildingRequest(BuildingType buildingType, int floor, Price price)
	{
		this.price = price;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.buildingType = buildingType;
		_parameters.floor = floor;
		_parameters.cost = price.amount;

		// Payment happens when the request object is built, before anything is sent, rather than
		// in UpdateCacheOnSuccess.
		CacheTeamInfo.Pay(price, false);
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/buildings/upgrade/instantly", json); 
	}

	protected override IEnumerator ProcessResponse( string jsonResponse )
	{
		ThreadedJsonDeserialization<HurryBuildingRequest.Response> deserialization = new ThreadedJsonDeserialization< HurryBuildingRequest.Response>(jsonResponse);
			
		while(!deserialization.IsDone())
		{
			yield return null;
		}
			
		// UpdateCacheOnSuccess dereferences response and its fields, so it needs this assignment
		// to have happened.
		this.response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess ()
	{
		CacheHomeCastle.LevelUpBuilding(_parameters.buildingType, _parameters.floor);
		CacheHomeCastle.NotifyExchangeRatiosReloaded(this.response.exchange);
		CacheTeamInfo.SetPlayerLevelAndPercentage(this.response.playerLevel.level, this.response.playerLevel.xpRatio);

		// The tutorial state skips only the analytics log; the cache updates above and the builder
		// refresh below still run.
		if(GameManager.Instance.CurrentState != GameManager.State.TutorialHomeCastle)
		{
			BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(_parameters.buildingType).GetFloorInfo(_parameters.floor);
			Upgradeable current = floorInfo.schemaBuildingFloors.current;
			AnalyticsManager.Instance.Logger.LogBuildHurry(_parameters.buildingType, _parameters.floor, current.level, this.price.amount);
		}

		CacheBuilders.RefreshBuildersCount();
	}

	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.HurryBuildingRequest);	
	}
}
