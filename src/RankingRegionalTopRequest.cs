/*
 * Asks for the top regional ranking entry around map coordinates x and y, and parses the returned
 * colon-separated string into regionalFirst as a Regional RankingInfo.
 */
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class RankingRegionalTopRequest : SingleServerRequest
{
    public int x;
    public int y;    
    public RankingInfo regionalFirst;

    public RankingRegionalTopRequest(int x, int y):base()
    {
        this.x = x;
        this.y = y;
    }

    protected override WWWRequest CreateWWWRequest()
    {
        return new WWWGetRequest(GameInfo.ServerUrl + "/rankings/local/getFirstRanks/player/token/" + PlayerId.Token + "/x/" + x + "/y/" + y);
    }

    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
		var des = new ThreadedJsonDeserialization<RankingRegionalTopRequestResponse>(jsonResponse);
		while(!des.IsDone())
			yield return null;
		var response = des.GetResult();
		
        // With null or empty localFirst no entry is built and regionalFirst keeps its value, null
        // on a fresh request; a malformed string still yields a RankingInfo whose IsValid is
        // false.
        if (!string.IsNullOrEmpty(response.localFirst))
        {
            regionalFirst = new RankingInfo(response.localFirst,RankingType.Regional);
        }        
    }

    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.RankingRegionalTopRequest, 0);
    }

    public class RankingRegionalTopRequestResponse
    {
        public string localFirst;
    }
}
