/*
 * Posts the player's group destination coordinates with the token. Nothing is cached on success,
 * and the empty ReactOnFailure drops every failure without reporting it.
 */
using UnityEngine;
using JsonFx.Json;

public class SendGroupPositionRequest : SingleServerRequest
{
	private Parameters _parameters;

	private class Parameters
	{
		public string token;
		public float x;
		public float y;
	}
	
	public SendGroupPositionRequest(float x, float y)
	{
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.x = x;
		_parameters.y = y;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);	
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/gotoposition", jsonString);
	}
	
	protected override void ReactOnFailure(string details)
	{
	}
}
