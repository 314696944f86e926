/*
 * Posts an instant completion of one warmaster research, carrying the token, the research and the
 * cost. On success it deducts the price in the cache, logs the hurry and then levels up the
 * research in the cache.
 */
using UnityEngine;
using JsonFx.IO;
using JsonFx.Json;

public class HurryResearchRequest : SingleServerRequest 
{
	private class Parameters
	{
		public string token;
		public WarmasterResearch research;
		public int cost;
	}

	private Parameters			_parameters;
	private Price 				price;
		
	
	public HurryResearchRequest(WarmasterResearch research, Price price)
	{
		this.price = price;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.research = research;
		_parameters.cost = price.amount;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/buildings/warmaster/research/instantly", json); 
	}


	
	protected override void UpdateCacheOnSuccess ()
	{
		CacheTeamInfo.Pay(this.price, false);
		// The level is read for the log before LevelUpResearch runs, so analytics receives the
		// level as it stood before this hurry was applied.
		ResearchBasicInfo researchInfo = CacheHomeCastle.GetResearchBasicInfo(_parameters.research);
		UpgradeableWrapper<Upgradeable> upgradeable = researchInfo.schemaResearch;
		AnalyticsManager.Instance.Logger.LogResearchHurry(_parameters.research, upgradeable.current.level, this.price.amount);
		CacheHomeCastle.LevelUpResearch(_parameters.research);
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.HurryResearchRequest);	
	}
}
