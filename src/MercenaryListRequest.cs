/*
 * Requests a generated mercenary list for the current player token and deserializes the JSON reply
 * into mercenaryList. On success the array goes to CacheMercenaries, and failures are forwarded
 * tagged as the mercenary list request.
 */
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;

public class MercenaryListRequest : SingleServerRequest
{
    public SchemaMercenary[] mercenaryList;

    public MercenaryListRequest() : base()
    {
    }

    protected override WWWRequest CreateWWWRequest()
    {
		string url = string.Concat(GameInfo.ServerUrl,"/players/token/",PlayerId.Token , "/mercenaries/generate");
        return new WWWGetRequest(url);
    }

    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
		// Polled with a null yield between checks, so mercenaryList is set only once GetResult has
		// a value.
		var des = new ThreadedJsonDeserialization<SchemaMercenary[]>(jsonResponse);
		while(!des.IsDone())
			yield return null;
		mercenaryList = des.GetResult();
    }

    protected override void UpdateCacheOnSuccess()
    {
        CacheMercenaries.NotifyInfoLoaded(mercenaryList);
    }
    
    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.MercenaryListRequest, 0);
    }
}
