/*
 * Searches guild names or usernames with the same token-and-text body, choosing the endpoint from
 * SearchType. The reply is parsed as a string array on a threaded deserializer and stored in
 * Results once parsing is done.
 */
using UnityEngine;
using System.Collections;
using JsonFx.IO;
using JsonFx.Json;
using System.Collections.Generic;

public class SearchRequest : SingleServerRequest 
{
	public enum SearchType
	{
		Guild,
		// SearchList's name for the guild search.
		Search = Guild,
		Name
	}

	private class Parameters
	{
		public string token;
		public string searchBy;
	}
	
	private Parameters _parameters;
	private SearchType _type;

	public SearchRequest(string text, SearchType type)
	{
		_type = type;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.searchBy = text;
	}
	
	public string[] Results { get; protected set; }
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + GetUrl(), json); 
	}

	private string GetUrl()
	{
		// Search has the same value as Guild, so both names post to the guild endpoint; only Name
		// reaches the username endpoint.
		if (_type == SearchType.Guild)
		{
			return "/searches/guildname";
		}

		return "/searches/username";
	}
	
	protected override IEnumerator ProcessResponse (string jsonResponse)
	{
		ThreadedJsonDeserialization<string[]> deserialization = new ThreadedJsonDeserialization<string[]>(jsonResponse);
		
		while(!deserialization.IsDone())
		{
			yield return null;
		}
		
		// Results stays null until this point.
		Results = deserialization.GetResult();
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.SearchRequest);
	}
}
