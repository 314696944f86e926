/*
 * Posts an instant catapult reload carrying the player token and the price amount as the cost.
 * When the server succeeds, UpdateCacheOnSuccess deducts that price from the cached team info,
 * notifies PVP that the catapult is reloaded, and logs the gold under the same ReloadHurry event
 * used for archers.
 */
using UnityEngine;
using JsonFx.IO;
using JsonFx.Json;

public class HurryCatapultRequest : SingleServerRequest 
{
	private class Parameters
	{
		public string token;
		public int cost;
	}
	
	private Parameters	_parameters;
	private Price		_price;
	
	public HurryCatapultRequest(Price price)
	{
		_price = price;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.cost = price.amount;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/buildings/keep/catapult/reload/instantly", json); 
	}
	
	protected override void UpdateCacheOnSuccess ()
	{
		CacheTeamInfo.Pay(_price, false);
		CachePVP.NotifyCatapultReloaded();

		AnalyticsManager.Instance.Logger.LogGoldSpent(AnalyticsLogger.GoldSpentEvents.ReloadHurry, _price.amount);
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.HurryCatapultRequest);	
	}
}
