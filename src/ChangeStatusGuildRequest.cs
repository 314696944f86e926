/// <summary>
/// Posts a guild status change together with the player's token.
/// </summary>
public class ChangeStatusGuildRequest : SingleServerRequest
{
	private Parameters _parameters;

	public ChangeStatusGuildRequest(GuildStatus newStatus)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		// The status goes out as the enum's numeric value in string form, so a member with value 1
		// becomes "1", unlike CreateGuildRequest, which sends the lower-cased member name.
		_parameters.status = ((int) newStatus).ToString();
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/status", parametersJson);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.ChangeStatusGuildRequest);
	}

	private class Parameters
	{
		public string token;
		public string status;
	}
}
