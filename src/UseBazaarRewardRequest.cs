/*
 * Claims a bazaar reward chest by type and keeps the deserialized rewards for one character. On
 * success the chest is removed from the bazaar cache by its type name, and the inventory is
 * flagged dirty.
 */
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;

public class UseBazaarRewardRequest : SingleServerRequest
{
	public class Response
	{
		public Item[] rewards;

		public CharType charType;

		public bool inventoryFull;
	}

	private class Parameters
	{
		public string token;

		public string chestType;
	}

	public Response _response;

	private Parameters _parameters;

	public bool InventoryFull
	{
		// Reads false until a response has been parsed.
		get
		{
			if (_response != null)
			{
				return _response.inventoryFull;
			}
			return false;
		}
	}

	public UseBazaarRewardRequest(BazaarAsset chestType)
	{
		_parameters = new Parameters();
		_parameters.chestType = chestType.ToString();
		_parameters.token = PlayerId.Token;
	}

	public Dictionary<CharType, Item[]> GetProcessedResponse()
	{
		// Requires a parsed response; the map holds a single entry, for the response's character.
		Dictionary<CharType, Item[]> dictionary = new Dictionary<CharType, Item[]>();
		dictionary[_response.charType] = _response.rewards;
		return dictionary;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		// The request body is the chest type string alone.
		string json = JsonWriter.Serialize(_parameters.chestType);
		string url = GameInfo.ServerUrl + "XXX";
		return new WWWPostRequest(url, json);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		_response = deserialization.GetResult();
	}

	protected override void UpdateCacheOnSuccess()
	{
		CacheBazaar.RemoveChest(_parameters.chestType);
		CacheTeamInfo.InventoryDirty = true;
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UseBazaarRewardRequest);
	}
}
