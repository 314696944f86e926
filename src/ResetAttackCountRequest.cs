/*
 * Asks the server to reset the player's PvP attack count by posting only the token; nothing is
 * cached locally, and failures go to the shared handler.
 */
using UnityEngine;
using JsonFx.Json;

public class ResetAttackCountRequest : SingleServerRequest
{
	private Parameters _parameters;

	private class Parameters
	{
		public string token;
	}
	
	public ResetAttackCountRequest( )
	{
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest( GameInfo.ServerUrl + "/pvp/resetattacks", jsonString);
	}
	
	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.ResetAttackCountRequest);
	}
}
