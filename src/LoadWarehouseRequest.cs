/*
 * Reads the warehouse inventory for the current token and deserializes the character list off the
 * main thread. On success it hands those lightweight characters to CentralCache.info.
 */
using System.Collections;

public class LoadWarehouseRequest : SingleServerRequest
{
    public Response response;
    
    public LoadWarehouseRequest():base()
    {
    }
    
    protected override WWWRequest CreateWWWRequest()
    {
        var url = GameInfo.ServerUrl + "/player/" + PlayerId.Token + "/inventory/warehouse";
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
        // Passes the array exactly as deserialized, with no filtering or validation here.
        CentralCache.info.UpdateCompleteCharInfos(response.characters);        
    }
        
    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.LoadWarehouseRequest, 0);
    }
    
    public class Response
    {
        public SchemaCharacterLite[] characters;
    }
}
