/*
 * Asks the server to unlock warehouse slots for one hero. It posts the player token and that
 * hero's id as JSON. On success it adds the slots in the local team cache and logs the gold cost
 * the caller supplied.
 */
using JsonFx.Json;
using UnityEngine;

public class UnlockWarehouseSlotsRequest : SingleServerRequest
{
	private Parameters _parameters;

	private CharType _type;

	private int _cost;

	public UnlockWarehouseSlotsRequest(CharType type, int cost)
	{
		_type = type;
		_cost = cost;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.@char = CacheTeamInfo.GetHeroId(type);
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/warehouse/unlock";
		return new WWWPostRequest(url, json);
	}

	protected override void UpdateCacheOnSuccess()
	{
		CacheTeamInfo.AddWarehouseSlots(_type);
		// The cost passed to the constructor is used only for this analytics entry.
		AnalyticsManager.Instance.Logger.LogGoldSpent(AnalyticsLogger.GoldSpentEvents.Other, _cost);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UnlockWarehouseSlotsRequest);
	}

	private class Parameters
	{
		public string token;

		public string @char;
	}
}
