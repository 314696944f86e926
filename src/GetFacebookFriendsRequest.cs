/// <summary>
/// Downloads the player's friends list with a GET keyed by the token and deserializes it into
/// _response. On success, each friend becomes a RankingInfo stored in the invitation-rewards cache.
/// UpdateCacheOnSuccess relies on ProcessResponse having set _response first.
/// </summary>
public class GetFacebookFriendsRequest: SingleServerRequest
{
	private Response _response;

	protected override WWWRequest CreateWWWRequest()
	{
		return new WWWGetRequest(GameInfo.ServerUrl + "/facebook/friends/" + PlayerId.Token);
	}

	protected override System.Collections.IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<Response> deserialization =
			new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		_response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		// The output array has one slot per friend and count fills it in the reply's order, so the
		// third friend ends up at index 2.
		var rankingInfos = new RankingInfo[_response.friends.Length];
		int count = 0;
		foreach (var friend in _response.friends)
		{
			var rankingInfo = new RankingInfo();
			rankingInfo.Name = friend.username;
			rankingInfo.Id = friend._id;
			rankingInfo.CastlePosition = new IntVector2(friend.x, friend.y);
			rankingInfo.Level = friend.Level;
			rankingInfo.Honor = friend.honor;

			rankingInfos[count++] = rankingInfo;
		}

		// Clone hands the cache a shallow copy of the array: a new array holding the same
		// RankingInfo objects.
		CacheInvitationRewards.SetFriendsInfo((RankingInfo[]) rankingInfos.Clone());
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.GetFacebookFriendsRequest);
	}

	private class Response
	{
		public FriendInfo[] friends;
	}

	public class FriendInfo
	{
		public string _id;
		public string username;
		public int x;
		public int y;
		public int honor;

		/// <summary>
		/// Level flattens the nested playerLevel object, so a reply with playerLevel.level 12 gives
		/// Level 12.
		/// </summary>
		public int Level
		{
			get { return playerLevel.level; }
		}

		public PlayerLevel playerLevel;

		public class PlayerLevel
		{
			public int level;
		}
	}
}
