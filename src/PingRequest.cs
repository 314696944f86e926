/*
 * Sends a keep-alive POST carrying the player's core user id and token as JSON.
 */
using JsonFx.Json;
using UnityEngine;
using System;

public class PingRequest : SingleServerRequest
{
	private Parameters parameters;
	private bool forceDesyncOnFailure;
	
	public PingRequest(bool forceDesyncOnFailure)
	{
		this.forceDesyncOnFailure = forceDesyncOnFailure;
		parameters = new Parameters();
		parameters.id = PlayerId.CoreUserId;
		parameters.token = PlayerId.Token;
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		string postData = JsonWriter.Serialize(parameters);
		
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/keepmealive", postData);
	}

	/// <summary>
	/// A failure whose details contain "642" is always forwarded to the base handler; any other
	/// failure is forwarded only when forceDesyncOnFailure was set, and is otherwise dropped.
	/// </summary>
	protected override void ReactOnFailure (string details)
	{
		if(details.Contains("642"))
		{
			ReactOnFailure(details,GameRequests.PingRequest, 0);
		}
		else if(forceDesyncOnFailure)
		{
			ReactOnFailure(details, GameRequests.PingRequest, 0);
		}
	}
	
	
	public class Parameters
	{
		public string id;
		public string token;
	}
}
