/*
 * Asks the game server for guild suggestions with a GET whose URL carries the player token. It
 * parses the reply on a threaded deserializer and exposes the guild array through Results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetSuggestionsGuildRequest : SingleServerRequest 
{
	class Response
	{
		public GuildSearchInfo[] guilds;
	}
	
	public GuildSearchInfo[] Results { get; protected set; }
	
	public GetSuggestionsGuildRequest()
	{
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		return new WWWGetRequest(GameInfo.ServerUrl + "/guilds/suggested/token/" + PlayerId.Token); 
	}
	
	protected override IEnumerator ProcessResponse (string jsonResponse)
	{
		ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		
		while(!deserialization.IsDone())
		{
			yield return null;
		}
		
		// Results is only assigned after the deserializer reports done, so readers must wait until
		// the request has finished.
		Results = deserialization.GetResult().guilds;
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.GetSuggestionsGuildRequest);
	}
}
