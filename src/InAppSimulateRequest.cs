/*
 * Asks the server to simulate buying the given package for the current player by posting the token
 * and the package id. It adds no response or cache handling, and it reports failures under the
 * in-app receipt request tag.
 */
using UnityEngine;
using JsonFx.IO;
using JsonFx.Json;

public class InAppSimulateRequest : SingleServerRequest 
{
	public class Parameters
	{
		public string token;
		public string inapp;
	}

	private InAppSimulateRequest.Parameters parameters;

	public InAppSimulateRequest(string packageId)
	{
		this.parameters = new InAppSimulateRequest.Parameters();
		this.parameters.token = PlayerId.Token;
		this.parameters.inapp = packageId;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(this.parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/inapps/simulate", json); 
	}
	
	protected override void ReactOnFailure (string details)
	{
		this.ReactOnFailure(details, GameRequests.InAppReceiptRequest);
	}
}
