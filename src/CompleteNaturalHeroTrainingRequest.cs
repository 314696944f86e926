/*
 * Reads the armory status for the player's token with a GET. If the server reports that no
 * training is running, hero training is completed in the local cache; otherwise only a warning is
 * logged.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;

public class CompleteNaturalHeroTrainingRequest : SingleServerRequest
{
	private class Response {
		public string _id;
		public bool training;
	}
	
	private Response _response;
	
	public CompleteNaturalHeroTrainingRequest() { 
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		string url = string.Format("/players/token/{0}/buildings/armory/status", PlayerId.Token);
		return new WWWGetRequest (GameInfo.ServerUrl + url);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse) {
        var deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
        while (!deserialization.IsDone()) {
            yield return null;
        }
        _response = deserialization.GetResult();
    }

	protected override void UpdateCacheOnSuccess()
	{
		// _response is filled by ProcessResponse, which the base class runs before declaring
		// success, so it is set whenever this method is reached.
		if (!_response.training) {
			CacheTrainHeroInfo.CompleteHeroTraining(null);
		} else {
			Debug.LogWarning("Training was not finished!");
		}
	}
	
	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.CompleteNaturalHeroTrainingRequest);
	}
}
