/*
 * Claims the daily reward by posting the player token, deserializes the loot bag from the reply,
 * and on success stores it in the central cache.
 */
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;

public class UseDailyRewardRequest : SingleServerRequest
{
	public class Response
	{
		public LootBag loot;
	}

	private class Parameters
	{
		public string token;
	}

	private Parameters _parameters;

	private bool _inventoryFull;

	public Response response;

	public Dictionary<CharType, Item[]> processedResponse;

	public bool InventoryFull => _inventoryFull;

	public UseDailyRewardRequest()
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/dailyReward";
		return new WWWPostRequest(url, json);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		// Polls each frame until the threaded deserializer finishes.
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Replaces any previously stored daily reward with this loot bag.
		CentralCache.info.dailyReward = response.loot;
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UseDailyRewardRequest);
	}
}
