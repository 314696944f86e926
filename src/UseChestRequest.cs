/*
 * Opens a bazaar chest by type and id and turns the reply into per-character item lists. Scroll
 * chests skip parsing. For other chests, a non-empty inventoryFullCharacters sets the full flag
 * and stops. Otherwise each character's items get passive-skill stats and are sorted by slot into
 * processedResponse. UpdateCacheOnSuccess removes the chest by id unless the inventory was full,
 * in which case it stores the blocked characters in the central cache.
 */
using JsonFx.Json;
using SchemaUtils;
using System;
using System.Collections;
using System.Collections.Generic;

public class UseChestRequest : SingleServerRequest
{
	public class Response
	{
		public Item[] Melee;

		public Item[] Archer;

		public Item[] Mounted;

		public Item[] Pikeman;

		public Item[] Cannoneer;

		public Item[] Healer;

		public Item[] Summoner;

		public Item[] Wizard;

		public CharType[] inventoryFullCharacters;
	}

	private class Parameters
	{
		public string token;

		public string chestType;

		public string chestId;
	}

	private Parameters _parameters;

	private BazaarAsset _chestType;

	private bool _inventoryFull;

	private Response response;

	public Dictionary<CharType, Item[]> processedResponse;

	public bool InventoryFull => _inventoryFull;

	public UseChestRequest(BazaarAsset chestType, string chestId)
	{
		_chestType = chestType;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.chestType = chestType.ToString();
		_parameters.chestId = chestId;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/buildings/bazaar/chest/use";
		return new WWWPostRequest(url, json);
	}

	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		// Both scroll chest types leave response and processedResponse null.
		if (_chestType != BazaarAsset.ScrollChest && _chestType != BazaarAsset.BigScrollChest)
		{
			ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
			while (!deserialization.IsDone())
			{
				yield return null;
			}
			response = deserialization.GetResult();
			if (response != null)
			{
				if (response.inventoryFullCharacters != null && response.inventoryFullCharacters.Length > 0)
				{
					_inventoryFull = true;
					// Stopping here leaves processedResponse null.
					yield break;
				}
				processedResponse = new Dictionary<CharType, Item[]>();
				TryAddToProcessedResponse(CharType.Archer, response.Archer);
				TryAddToProcessedResponse(CharType.Cannoneer, response.Cannoneer);
				TryAddToProcessedResponse(CharType.Healer, response.Healer);
				TryAddToProcessedResponse(CharType.Melee, response.Melee);
				TryAddToProcessedResponse(CharType.Mounted, response.Mounted);
				TryAddToProcessedResponse(CharType.Pikeman, response.Pikeman);
				TryAddToProcessedResponse(CharType.Summoner, response.Summoner);
				TryAddToProcessedResponse(CharType.Wizard, response.Wizard);
			}
		}
	}

	/// <summary>
	/// Orders items by the numeric value of their slot enum; this is the comparison given to
	/// Array.Sort.
	/// </summary>
	public static int CompareItemSlot(Item x, Item y)
	{
		int slotX = (int)x.slot;
		int slotY = (int)y.slot;
		return slotX.CompareTo(slotY);
	}

	private void TryAddToProcessedResponse(CharType chartype, Item[] items)
	{
		// Null or empty lists are skipped, so characters without items get no key.
		if (items != null && items.Length > 0)
		{
			foreach (Item item in items)
			{
				item.SetStatsFromPassiveSkills();
			}
			// The sort works in place, so the dictionary stores the deserialized array itself, now
			// in slot order.
			Array.Sort(items, CompareItemSlot);
			processedResponse.Add(chartype, items);
		}
	}

	protected override void UpdateCacheOnSuccess()
	{
		// Only the regular scroll chest sets the starter pack flag; the big scroll chest does not.
		if (_chestType == BazaarAsset.ScrollChest)
		{
			CentralCache.info.starterPackAlreadyUsed = true;
		}
		if (!_inventoryFull)
		{
			CacheBazaar.RemoveChest(_parameters.chestId);
		}
		else
		{
			// The full flag is set only when a response was parsed, so response is non-null on
			// this branch.
			CentralCache.info.inventoryFullCharacters = response.inventoryFullCharacters;
		}
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.UseChestRequest);
	}
}
