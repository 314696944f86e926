/*
 * Claims the gold earned from video ads: it posts the player token as JSON to /video-ads/collect,
 * waits frame by frame for threaded deserialization of the reply, and on success adds the
 * collected amount to the cached gold balance.
 */
using System.Collections;

public class VideoAdsCollectPrizeRequest : SingleServerRequest
{
	private VideoAdsCollectPrizeResponse _response = null;

	# region datatype for server request
	private class Parameters
	{
		public string token;
	}

	private class VideoAdsCollectPrizeResponse
	{
		public int collected;
	}
	# endregion

	private Parameters _parameters;

	public VideoAdsCollectPrizeRequest()
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);

		return new WWWPostRequest(GameInfo.ServerUrl + "/video-ads/collect", parametersJson);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<VideoAdsCollectPrizeResponse> deserialization =
			new ThreadedJsonDeserialization<VideoAdsCollectPrizeResponse>(jsonResponse);

		while (!deserialization.IsDone())
		{
			yield return null;
		}

		_response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Nothing is added when the reply is missing or collected is zero or less.
		if (_response != null && _response.collected > 0)
		{
			CacheTeamInfo.AddCurrency(Currency.Gold, _response.collected);
		}
	}

	protected override void ReactOnFailure(string details)
	{
		base.ReactOnFailure(details);
	}
}
