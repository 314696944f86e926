/*
 * Posts a username search carrying the player token and the given name. It keeps no results,
 * because ProcessResponse is not overridden and the Response type has no fields. Failures are
 * reported under the search request tag.
 */
using UnityEngine;
using JsonFx.IO;
using JsonFx.Json;

public class SearchPlayerRequest : SingleServerRequest 
{

	public class Response
	{
	}

	private class Parameters
	{
		public string token;
		public string searchBy;
	}
	
	private Parameters _parameters;
	
	public SearchPlayerRequest(string playerName)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.searchBy = playerName;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/searches/username", json); 
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.SearchRequest);
	}
}
