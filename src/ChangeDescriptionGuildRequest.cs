/// <summary>
/// Sends the player's token and a new guild description as a JSON POST to the guild description
/// endpoint. The body is built once in the constructor and serialized each time CreateWWWRequest
/// runs, and failures go straight to the base handler.
/// </summary>
public class ChangeDescriptionGuildRequest : SingleServerRequest
{
	private Parameters _parameters;

	public ChangeDescriptionGuildRequest(string description)
	{
		_parameters = new Parameters();
		// The token is read when the request is constructed, so a token change made afterwards is
		// not seen by this request.
		_parameters.token = PlayerId.Token;
		_parameters.description = description;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/description", parametersJson);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.ChangeDescriptionGuildRequest);
	}

	private class Parameters
	{
		public string token;
		public string description;
	}
}
