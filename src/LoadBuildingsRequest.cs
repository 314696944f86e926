/*
 * Requests the building status for the current token and deserializes it off the main thread. On
 * success it refreshes the home castle, the exchange ratios, the player level and the builder
 * count.
 */
using System.Collections;

public class LoadBuildingsRequest : SingleServerRequest
{
    private Response response;
    
    public LoadBuildingsRequest():base()
    {
    }
    
    protected override WWWRequest CreateWWWRequest()
    {
        var url = GameInfo.ServerUrl + "/players/token/" + PlayerId.Token + "/buildings/status";
        return new WWWGetRequest(url);
    }
    
    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
        ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
        while (!deserialization.IsDone())
        {
            yield return null;
        }
        response = deserialization.GetResult();
    }
        
    protected override void UpdateCacheOnSuccess()
    {
        CacheHomeCastle.NotifyBuildingsLoaded();
        // Reads response.exchange and response.playerLevel, so both must be present;
        // response.buildings is not read here.
        CacheHomeCastle.NotifyExchangeRatiosReloaded(response.exchange);
        CacheTeamInfo.SetPlayerLevelAndPercentage(response.playerLevel.level, response.playerLevel.xpRatio);
        CacheBuilders.RefreshBuildersCount();
    }
        
    protected override void ReactOnFailure(string details)
    {
        // Failures are reported under LoadBuildingRequest with code 0.
        ReactOnFailure(details, GameRequests.LoadBuildingRequest, 0);
    }

    public class Response
    {
        public SchemaBuildings buildings;
        public SchemaExchange exchange;
        public SchemaPlayer.PlayerLevel playerLevel;
    }
}
