/*
 * Registers a new anonymous player. The constructor generates a 32-letter claim id, stores it in
 * CentralCache.claimId for VerifyRegisterRequest, and posts its signature together with the claim
 * id and tutorial version. ProcessResponse accepts the returned id only when the reply signature
 * equals the signature of that id, then sets PlayerId.CoreUserId. A mismatch reports a desync and
 * leaves Id null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class RegisterRequest : SingleServerRequest
{
	private Parameters _parameters;

	public FailureReason _failureReason;
	public string _id;
	
	/// <summary>
	/// RegisterGameCenterRequest uses this enum too. NoFailure stays set unless ReactOnFailure
	/// runs.
	/// </summary>
	public enum FailureReason
	{
		Timeout,
		Unknown,
		NoFailure
	}
	
	public RegisterRequest( )
	{
		_failureReason = FailureReason.NoFailure;
		
		CentralCache.claimId = StringUtil.RandomLetters(32);
		
		_parameters = new Parameters();
		_parameters.signature = Identifiers.GetSignature(CentralCache.claimId);
		_parameters.claimId = CentralCache.claimId;
		_parameters.tutorial = GetTutorialVersion ();
	}
	
	public string Id 
	{
		get { return _id; }
	}

	/// <summary>
	/// Checks the cached server info first, then a locally saved version unless it is Undefined,
	/// then falls back to tutorialA.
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
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/register", jsonString);
	}

	protected override IEnumerator ProcessResponse (string jsonResponse)
	{
		var deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		var response = deserialization.GetResult();
		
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
	/// Details containing "408" count as a timeout the caller may retry and skip the shared
	/// handler. Anything else is Unknown and is also handled generically.
	/// </summary>
	protected override void ReactOnFailure(string details)
	{
		if(details.Contains("408"))
		{
			_failureReason = FailureReason.Timeout;
		}
		else
		{
			_failureReason = FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.RegisterRequest);
		}
	}
	
	public FailureReason GetFailureReason()
	{
		return _failureReason;
	}
}
