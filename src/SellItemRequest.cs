/*
 * Sells the given items of one character by posting their ids. On success it credits the summed
 * item costs as silver and logs how many items were sold.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class SellItemRequest : SingleServerRequest
{
	private Parameters _parameters;
	
	/// <summary>
	/// This field holds the caller's array itself, so costs are read from it when the sale succeeds
	/// rather than when the request is built.
	/// </summary>
	private Item [] _items;
	
	private class Parameters
	{
		public string token;
		public string @char;
		public string [] items;
	}
	
	public SellItemRequest(string charId, Item [] items)
	{
		_items = items;
		
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.@char = charId;
		
		List<string> itemsList = new List<string>();
		foreach(Item item in items)
		{
			itemsList.Add(item._id);
		}
		
		_parameters.items = itemsList.ToArray();
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/chars/items/sell", jsonString);
	}

	protected override void UpdateCacheOnSuccess ()
	{
		// For example, items costing 10 and 25 add 35.
		int goldEarned = 0;
		foreach(Item item in _items)
		{
			goldEarned += item.cost;
		}
		
		CacheTeamInfo.AddCurrencyAmount( new CurrencyAmount(Currency.Silver, goldEarned));
		AnalyticsManager.Instance.Logger.LogItemSell( _items.Length );
	}
	
	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.SellItemRequest);
	}
}
