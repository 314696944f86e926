/*
 * Posts a builder purchase with the player token. On success it charges the price the caller
 * supplied, increments the builder count, logs the new total and refreshes the builder counters.
 */
using JsonFx.Json;

public class HireNewBuilder : SingleServerRequest 
{
	private class Parameters 
	{
		public string token;
	}
	
	private Parameters _parameters;
	private Price _price;
	
	public HireNewBuilder(Price price) : base() 
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		// The caller decides the price; it is charged locally only on success.
		_price = price;
	}
	
	protected override WWWRequest CreateWWWRequest() 
	{
		string jsonParameters = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/builders/buy", jsonParameters);
	}
	
	protected override void UpdateCacheOnSuccess() 
	{
		CacheTeamInfo.Pay(_price, false);
		// Incremented before logging, so analytics receives the new total; 2 builders becomes 3
		// and 3 is logged.
		CentralCache.info.numOfBuilders = CentralCache.info.numOfBuilders + 1;
		AnalyticsManager.Instance.Logger.LogHireBuilder(CentralCache.info.numOfBuilders);
		// Refreshed only after the count has changed.
		CacheBuilders.RefreshBuildersCount();
	}
	
	protected override void ReactOnFailure(string details) 
	{
		ReactOnFailure(details, GameRequests.HireNewBuilderRequest, 0);
	}
}
