/*
 * Looks up the server player id for a Play Services id, sending a signature of that id in the GET
 * path. The returned id is accepted only when its returned signature matches the one computed
 * locally. A mismatch reports a desync to CentralCache, and an empty id or a 602 failure leaves Id
 * empty.
 */
using System.Collections;
using JsonFx.Json;
using UnityEngine;

public class GameCenterRequest : SingleServerRequest
{
	string _playServicesId;
	public string failureReason;
	public string _id = string.Empty;

	public GameCenterRequest (string id)
	{
		_playServicesId = id;
	}
	
	public string Id
	{
		get
		{
				return _id;
		}
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		return new WWWGetRequest (GameInfo.ServerUrl + "/players/playservices/" + _playServicesId + "/signature/" + Identifiers.GetSignature(_playServicesId));
	}

	protected override IEnumerator ProcessResponse (string jsonResponse)
		{
				ThreadedJsonDeserialization <Response> deserialization = new ThreadedJsonDeserialization<Response> (jsonResponse);

				while (!deserialization.IsDone()) {
						yield return null;
				}
				Response response = deserialization.GetResult ();

				// An empty id ends the coroutine with Id still at its prior value.
				if (string.IsNullOrEmpty (response._id))
				{
						yield break;
				}

				// This check guards against a reply whose id does not match its signature; such an
				// id is never stored.
				if (response.signature.Equals (Identifiers.GetSignature (response._id))) {
						_id = response._id;
				}
				else
				{
					CentralCache.NotifyDesync(
						new DesyncError(DesyncErrorType.InvalidSignature, string.Empty, GameRequests.RegisterRequest, 643));
				}
		}

	protected override void ReactOnFailure (string details)
	{
		Debug.Log("[GAME_CENTER_REQUEST] verifying details:"+details);
		if (details.Contains("602"))
		{
			failureReason = "This Google Play Game Services Id is invalid.";
			_id = string.Empty;
		}
		else {
			ReactOnFailure(details, GameRequests.GameCenterRequest);
		}
	}

	public class Response
	{
		public string _id;
		public string signature;
	}
}
