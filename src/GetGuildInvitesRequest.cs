/// <summary>
/// Fetches the guild invitations pending for the player with a GET whose path ends in the token.
/// Once ProcessResponse completes, the deserialized array is exposed as Results.
/// </summary>
public class GetGuildInvitesRequest : SingleServerRequest
{
	private Parameters _parameters;
	
	public GetGuildInvitesRequest()
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
	}
	
	public GuildSearchInfo[] Results { get; protected set; }

	protected override WWWRequest CreateWWWRequest()
	{
		// The token is read from PlayerId when the request is created, not from the Parameters
		// filled in the constructor.
		return new WWWGetRequest(GameInfo.ServerUrl + "/guilds/invites/info/token/" + PlayerId.Token);
	}

	protected override System.Collections.IEnumerator ProcessResponse(string jsonResponse)
	{
		var deserialization = new ThreadedJsonDeserialization<GuildSearchInfo[]>(jsonResponse);
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		Results = deserialization.GetResult();
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.GetGuildInvitesRequest);
	}
	
	private class Parameters
	{
		public string token;
	}
}
