/*
 * Posts the player token to the guild waiver endpoint. It reads no reply, and its empty
 * UpdateCacheOnSuccess leaves the local cache unchanged on success. Failures go to the base
 * handler under this request's tag.
 */
using UnityEngine;
using JsonFx.IO;
using JsonFx.Json;

public class WaiverGuildRequest : SingleServerRequest 
{
	private class Parameters
	{
		public string token;
	}

	private Parameters _parameters;

	public WaiverGuildRequest()
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/waiver", json); 
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.WaiverGuildRequest);
	}

	protected override void UpdateCacheOnSuccess ()
	{
	}
}
