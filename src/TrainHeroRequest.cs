/*
 * Posts the player's token and a character id to start hero training. On success it charges the
 * given price, starts training in the local cache and logs the event with analytics.
 */
using UnityEngine;
using JsonFx.Json;

public class TrainHeroRequest : SingleServerRequest
{
	protected class Parameters {
		public string token;
		public string charId;
	}

	protected Parameters _parameters;
	protected Price _price;
	
	public TrainHeroRequest (string charId, Price price) {
		_price = price;
		
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.charId = charId;
	}
	
	/// <summary>
	/// Virtual so that subclasses can send the same body to another endpoint.
	/// </summary>
	protected virtual string Url 
	{ 
		get { return "/players/buildings/armory/training"; }
	}

    protected override WWWRequest CreateWWWRequest ()
	{
		string serialized = JsonWriter.Serialize (_parameters);
		string url = GameInfo.ServerUrl + Url;
		return new WWWPostRequest (url, serialized);		
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Payment and training start happen in the cache first. The character is then looked up by
		// id for logging, with the level after training given as level + 1.
		CacheTeamInfo.Pay (_price, false);
		
		CacheTrainHeroInfo.StartHeroTraining (_parameters.charId);
		
		var trainingChar = CacheTeamInfo.GetCharInfoById (_parameters.charId);
		AnalyticsManager.Instance.Logger.LogTrainHero(trainingChar.charType, trainingChar.level + 1, _price);
	}
	
	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.TrainHeroRequest);
	}
}
