/*
 * Marks the last season's results as seen by posting the player token. On success it updates the
 * last-seen season results in the guild cache through CacheGuildInternal.
 */
using UnityEngine;
using JsonFx.IO;
using JsonFx.Json;

public class SeasonResultRequest : SingleServerRequest 
{
	class Parameters
	{
		public string token;
	}
	
	private Parameters _parameters;
	
	public SeasonResultRequest()
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/seasons/markSeasonResultsAsSeen", json); 
	}

	protected override void UpdateCacheOnSuccess ()
	{
		CacheGuildInternal.UpdateLastSeasonResultsSeen();
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.SeasonResultRequest);
	}
}
