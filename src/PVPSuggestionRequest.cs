/*
 * Fetches enemy suggestions for the current player token and stores the deserialized reply in
 * response, which holds up to three suggestions: resource, honor and distance.
 */
using System.Collections;

public class PVPSuggestionRequest : SingleServerRequest
{
    public class Response
    {
        public PVPSuggestion resource; 
        public PVPSuggestion honor;
        public PVPSuggestion distance;

        /// <summary>
        /// True when at least one of the three is present and reports IsValid; a null field counts
        /// as no suggestion instead of throwing.
        /// </summary>
        public bool HasSuggestion()
        {
            return (resource !=null && resource.IsValid()) ||
                   (honor != null && honor.IsValid()) ||
                   (distance !=null && distance.IsValid());
        }

    }

    public Response response;

    public PVPSuggestionRequest()
        : base()
    {
    }
    protected override WWWRequest CreateWWWRequest()
    {
		string url = string.Concat(GameInfo.ServerUrl,"/pvp/token/",PlayerId.Token , "/findenemies");
        return new WWWGetRequest(url);
    }

    protected override IEnumerator ProcessResponse(string jsonResponse)
    {        
		// Deserialization is polled until done, yielding null between checks, before response is
		// assigned.
		var des = new ThreadedJsonDeserialization<Response>(jsonResponse);
		while(!des.IsDone())
			yield return null;
		response = des.GetResult();        
    }

    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.PVPSuggestionRequest, 0);
    }
}
