/*
 * Fetches the player's gold, silver and stone balances and deserializes them off the main thread
 * into a currency dictionary. On success that dictionary is installed in CentralCache.info.
 */
using System.Collections;
using System.Collections.Generic;

public class LoadResourcesRequest : SingleServerRequest
{
    public Dictionary<Currency, int> bankBalances;
    
    public LoadResourcesRequest():base()
    {
    }
    
    protected override WWWRequest CreateWWWRequest()
    {
        string url = GameInfo.ServerUrl + "/players/token/" + PlayerId.Token + "/resource";
        return new WWWGetRequest(url);
    }

    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
        ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
        while (!deserialization.IsDone())
        {
            yield return null;
        }
        Response response = deserialization.GetResult();

        // A fresh dictionary is built each time and holds exactly these three currencies.
        bankBalances = new Dictionary<Currency, int>();
        bankBalances[Currency.Gold] = response.gold;
        bankBalances[Currency.Silver] = response.silver;
        bankBalances[Currency.Stone] = response.stone;
    }
    
    protected override void UpdateCacheOnSuccess()
    {
        // Replaces the reference outright, so any other currency keys the old dictionary held are
        // gone, and the cache now shares this request's dictionary.
        CentralCache.info.bankBalances = bankBalances;
    }
    
    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.LoadResourcesRequest, 0);
    }
    
    class Response
    {
        public int gold;
        public int silver;
        public int stone;
    }
}
