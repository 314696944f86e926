/*
 * Fetches the player's video-reward status with a GET to /video-ads/status/ followed by the token,
 * waits for threaded deserialization, and on success stores the values in CacheVideoRewards and
 * brings cached silver in line with the server.
 */
using UnityEngine;
using System.Collections;

public class VideoRewardsRequest : SingleServerRequest
{
    # region datatype for server request
    private class VideoRewardsResponse
    {
        public int gold;
        public int silver;
        public int goldToCollect;
        public int totalVideosWatched;
        public int videosWatchedInARow;
    }
    # endregion

    private VideoRewardsResponse _response = null;

    public VideoRewardsRequest() { }

	protected override WWWRequest CreateWWWRequest()
	{
        return new WWWGetRequest(GameInfo.ServerUrl + "/video-ads/status/" + PlayerId.Token);
	}

    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
		ThreadedJsonDeserialization<VideoRewardsResponse> deserialization =
			new ThreadedJsonDeserialization<VideoRewardsResponse>(jsonResponse);

		while (!deserialization.IsDone())
		{
			yield return null;
		}
        
		_response = deserialization.GetResult();
    }

    protected override void UpdateCacheOnSuccess()
    {
        // The in-a-row count, not totalVideosWatched, is what becomes VideosWatchedMilestone.
        CacheVideoRewards.Update(_response.gold,
                                 _response.silver,
                                 _response.goldToCollect,
                                 _response.videosWatchedInARow);

        int currentAmount = CacheTeamInfo.GetBankBalance(Currency.Silver);

        // The server sends a silver total, so only the difference is added: a cached 40 and a
        // reply of 55 adds 15, and a reply of 30 adds -10.
        int addedAmount = _response.silver - currentAmount;

        CacheTeamInfo.AddCurrency(Currency.Silver, addedAmount);
    }

    /// <summary>
    /// Failures are ignored without calling the base handler; the popup tries again at its next
    /// poll.
    /// </summary>
    protected override void ReactOnFailure(string details)
    {
 
    }
}
