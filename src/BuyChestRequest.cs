/*
 * Buys a bazaar chest by posting the chest type with the player token, then reads the new chest id
 * from the response. On success it charges the price, adds the chest to the bazaar cache and logs
 * the purchase as either a bazaar or a daily purchase. A failure containing 648 is treated as an
 * expired offer and exposed through OfferExpired instead of the generic failure path.
 */
using System;
using System.Collections;
using JsonFx.Json;

public class BuyChestRequest : SingleServerRequest
{
	private class Parameters
	{
		public string token;
		public string chestType;
	}

	public class Response
	{
		public string chest;
	}

	/// <summary>
	/// bazaarPurchase only chooses the analytics event; false logs a daily purchase.
	/// </summary>
	public BuyChestRequest(BazaarAsset chestType, Price price, bool bazaarPurchase = true) : base ()
    {
		_chestType = chestType;
		_price = price;
		_bazaarPurchase = bazaarPurchase;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		// The chest type is sent as its ToString text.
		_parameters.chestType = chestType.ToString();
	}
	
	public bool OfferExpired
	{
		get { return _offerExpired; }
	}

	public string ChestId
	{
		get; private set;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string jsonParameters = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/buildings/bazaar/chest/buy", jsonParameters);
	}
	
	protected override IEnumerator ProcessResponse(string jsonResponse)
	{
		ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while (!deserialization.IsDone())
			yield return null;
		
		_response = deserialization.GetResult();
        // Exposes the same id that UpdateCacheOnSuccess adds to the bazaar cache.
        ChestId = _response.chest;
	}
	
	protected override void UpdateCacheOnSuccess()
	{
		// The price is charged locally only after the server has confirmed the purchase.
		CacheTeamInfo.Pay(_price, true);
		CacheBazaar.AddChest( _response.chest, _chestType );

		if (_bazaarPurchase)
			AnalyticsManager.Instance.Logger.LogBazaarPurchase(_chestType, _price);
		else
			AnalyticsManager.Instance.Logger.LogDailyPurchase(_price);
	}
	
	protected override void ReactOnFailure(string details)
	{
		// Code 648 skips the generic failure handling, so callers must check OfferExpired
		// themselves.
		if (details.Contains("648")) // Offer expired
		{
			_offerExpired = true;
		}
		else
		{
			ReactOnFailure(details, GameRequests.BuyChestRequest, 0);
		}
	}

	private Parameters _parameters;
	private Response _response;
	private BazaarAsset _chestType;
	private Price _price;
	private bool _offerExpired;
	private bool _bazaarPurchase;
}
