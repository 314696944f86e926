/*
 * Sends the player back to their castle with a GET that carries the token in the path. Timeouts
 * are ignored, and other failures go to the shared handler.
 */
using UnityEngine;

public class ReturnToCastleRequest : SingleServerRequest
{
	public ReturnToCastleRequest ()
	{
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		return new WWWGetRequest(GameInfo.ServerUrl + "/players/token/" + PlayerId.Token + "/gotomycastle");
	}

	protected override void ReactOnFailure (string details)
	{
		if( ! (details.Contains("408") || details.StartsWith(WWWRequest.errorMessage408)) )
		{
			ReactOnFailure(details, GameRequests.ReturnToCastleRequest);
		}
	}
}
