/*
 * Fetches the identifiers of the prizes the player has already collected and, on success, hands
 * them to the invitation-rewards cache.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class GetPrizesRequest : SingleServerRequest
{
	private Response _response;
	
	protected override WWWRequest CreateWWWRequest()
	{
		return new WWWGetRequest(GameInfo.ServerUrl + "/facebook/prizes/" + PlayerId.Token);
	}

	protected override System.Collections.IEnumerator ProcessResponse(string jsonResponse)
	{
		var deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		_response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Reads the array stored by ProcessResponse, so that step must have run before this one.
		CacheInvitationRewards.UpdateReward(_response.collectedPrizes);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.GetPrizesRequest);
	}

	private class Response
	{
		public string[] collectedPrizes;
	}
}
