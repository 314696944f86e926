/*
 * Registers a new player under the local play-services identity. The constructor creates a
 * 32-letter claim id, stores it in CentralCache.claimId where later requests read it, signs it,
 * and collects the alias, player id and tutorial version into the POST body. The reply is accepted
 * only if its signature matches one computed from the returned id; the id then becomes
 * PlayerId.CoreUserId, and otherwise a desync is reported. Failures are recorded in _failureReason
 * for callers that poll GetFailureReason.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class RegisterGameCenterRequest : SingleServerRequest
{
	private Parameters _parameters;

	public RegisterRequest.FailureReason _failureReason;
	public string _id;

	public RegisterGameCenterRequest( )
	{
		_failureReason = RegisterRequest.FailureReason.NoFailure;
		
		// Replaces any claim id from an earlier attempt; VerifyRegisterRequest signs whatever
		// value is stored here.
		CentralCache.claimId = StringUtil.RandomLetters(32);
		
		_parameters = new Parameters();
		_parameters.signature = Identifiers.GetSignature(CentralCache.claimId);
		_parameters.playServicesUsername = GCManager.Instance.LocalPlayerAlias ;
		_parameters.playServicesId = GCManager.Instance.LocalPlayerId;
		_parameters.claimId = CentralCache.claimId;
		_parameters.tutorial = GetTutorialVersion ();
	}
	
	public string Id 
	{
		get { return _id; }
	}

	/// <summary>
	/// Prefers the cached server info, then a locally saved A/B tutorial version, and falls back to
	/// tutorialA when that is Undefined.
	/// </summary>
	private TutorialVersion GetTutorialVersion ()
	{
		if (CentralCache.info != null) {
			return CentralCache.info.tutorialVersion;
		}

		TutorialVersion tutorialVersion = ABTestTutorial.GetLocallySavedTutorialVersion(); 
		if (tutorialVersion != TutorialVersion.Undefined) {
			return tutorialVersion;
		}
		return TutorialVersion.tutorialA;
	}

	private class Parameters
	{
		public string signature;
		public string playServicesUsername;
		public string playServicesId;
		public string claimId;
		public TutorialVersion tutorial;
	}

	public class Response
	{
		public string _id;
		public string signature;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/register/playservices/",  jsonString);
	}

	protected override IEnumerator ProcessResponse (string jsonResponse)
	{
		var deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		var response = deserialization.GetResult();
		
		// A mismatched signature leaves _id and Id null.
		if (response.signature.Equals(Identifiers.GetSignature(response._id)))
		{
			_id = response._id;
			PlayerId.CoreUserId = _id;
			yield break; // required or coroutine will crash in some other point
		}
		else
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidSignature, string.Empty,
				                                          GameRequests.RegisterRequest, 643));
		}
	}

	/// <summary>
	/// A timeout only sets the reason so the caller can retry; every other failure also goes
	/// through the shared handler.
	/// </summary>
	protected override void ReactOnFailure(string details)
	{
		if(details.Contains("408"))
		{
			_failureReason = RegisterRequest.FailureReason.Timeout;
		}
		else
		{
			_failureReason = RegisterRequest.FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.RegisterGameCenterRequest);
		}
	}
	
	public RegisterRequest.FailureReason GetFailureReason()
	{
		return _failureReason;
	}
}
