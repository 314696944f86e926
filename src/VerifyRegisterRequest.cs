/*
 * Claims the player account created by a registration request by signing whatever claim id is
 * stored in CentralCache.claimId, so it must be constructed after that id has been set. A reply is
 * accepted only if its signature equals the signature of the returned playerId. That id then
 * becomes both Id and PlayerId.CoreUserId; otherwise a desync is reported. A failure containing
 * "408" only sets Timeout for the caller to retry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class VerifyRegisterRequest : SingleServerRequest
{
	private Parameters _parameters;
	
	private string _id;
	public string Id
	{
		get { return _id; }
	}
	
	private bool _timeout;
	public bool Timeout
	{
		get { return _timeout; }
	}
	
	public VerifyRegisterRequest()
	{
		_timeout = false;
		
		_parameters = new Parameters ();
		// The shared claim id is read once here, so a later registration that replaces it does not
		// change this request.
		_parameters.signature = Identifiers.GetSignature(CentralCache.claimId);
		_parameters.claimId = CentralCache.claimId;
	}

	private class Parameters
	{
		public string signature;
		public string claimId;
	}

	public class Response
	{
		public string playerId;
		public string signature;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/claim", jsonString);
	}
	
	protected override IEnumerator ProcessResponse (string jsonResponse)
	{
		var deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		var response = deserialization.GetResult();
		
		if (response.signature.Equals(Identifiers.GetSignature(response.playerId)))
		{
			_id = response.playerId;
			PlayerId.CoreUserId = _id;
			yield break; // required or coroutine will crash in some other point
		}
		else
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidSignature, string.Empty,
				GameRequests.RegisterRequest, 643));
		}
	}
	
	protected override void ReactOnFailure(string details)
	{
		if(details.Contains("408"))
		{
			_timeout = true;
		}
		else
		{
			ReactOnFailure(details, GameRequests.VerifyRegisterRequest);
		}
	}
}
