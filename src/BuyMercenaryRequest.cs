/*
 * Posts a mercenary hire by mercenary id and player token, then deducts the mercenary's price from
 * the local currency once the server confirms.
 */
using JsonFx.Json;

public class BuyMercenaryRequest : SingleServerRequest
{
	private class Parameters
	{
		public string token;
		public string mercenary;
	}
	
	private Parameters _parameters;
	/// <summary>
	/// Kept so the price can be read from it at success time.
	/// </summary>
	private SchemaMercenary _info;
	
	public BuyMercenaryRequest(SchemaMercenary info) : base() 
	{
        _info = info;
		_parameters = new Parameters();		
		_parameters.token = PlayerId.Token;
		_parameters.mercenary = info._id;
	}

	protected override WWWRequest CreateWWWRequest() 
	{
		string jsonParameters = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/mercenary/buy", jsonParameters);
	}
	
	protected override void UpdateCacheOnSuccess() 
	{
		// The price comes from the mercenary info when the request succeeds, not from a value
		// fixed at construction.
		CacheTeamInfo.Pay(_info.GetPrice(), false);
	}
	
	protected override void ReactOnFailure(string details) 
	{
		ReactOnFailure(details, GameRequests.BuyMercenaryRequest, 0);
	}
}
