/*
 * Tells the server the player has rated the game by posting the token with rating set to the
 * string "true". On success it records the rating in the team cache and marks every rating popup
 * event done.
 */
using UnityEngine;
using JsonFx.Json;

public class RatingRequest : SingleServerRequest
{
	public RatingRequest()
	{
	}
	
	private class Parameters
	{
		public string token;

		public string rating;
		
		public Parameters()
		{			
			token = PlayerId.Token;

			rating = "true";
		}
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(new Parameters());
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/rating", jsonString);
	}

	protected override void UpdateCacheOnSuccess ()
	{
		CacheTeamInfo.SetRating();
		RatingPopup.SetAllEventsDone();
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.RankingRequest);
	}
}
