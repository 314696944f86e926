/*
 * Downloads the armory inventory for the player's token. The character list is deserialized on a
 * worker thread while the coroutine yields each frame, and after success it is handed to the
 * central cache.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections;

public class LoadArmoryRequest : SingleServerRequest 
{
	// Response Schema
	public class Response {
		public SchemaCharacterLite[] characters;
	}
	
	/// <summary>
	/// Stays null until a response has been processed, so readers should check the request's
	/// success first.
	/// </summary>
	public Response response;

	public LoadArmoryRequest() { 
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string url = GameInfo.ServerUrl + "/player/" + PlayerId.Token + "/inventory/armory";
		return new WWWGetRequest (url);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse) {
        var deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
        while (!deserialization.IsDone()) {
            yield return null;
        }
        response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		CentralCache.info.UpdateCompleteCharInfos(response.characters);
	}

	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.LoadArmoryRequest);
	}
}
