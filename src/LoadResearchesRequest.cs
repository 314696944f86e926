/// <summary>
/// Sends a GET for the war master status of the current token. Success changes no cache in this
/// class, and failures are reported as LoadResearchRequest with code 0.
/// </summary>
public class LoadResearchesRequest : SingleServerRequest
{
    public LoadResearchesRequest():base()
    {
    }

    protected override WWWRequest CreateWWWRequest()
    {
        var url = GameInfo.ServerUrl + "/players/token/" + PlayerId.Token + "/buildings/warmaster/status";
        return new WWWGetRequest(url);
    }

    protected override void UpdateCacheOnSuccess()
    {
    }

    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.LoadResearchRequest, 0);
    }
}
