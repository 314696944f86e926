/// <summary>
/// Posts a new minimum honor for joining the guild, nesting it under a constraints object so the
/// JSON body has the shape token plus constraints.minimumHonor. The parameters are fixed in the
/// constructor and serialized on each CreateWWWRequest call.
/// </summary>
public class ChangeMinLevelGuildRequest : SingleServerRequest
{
	private Parameters _parameters;

	public ChangeMinLevelGuildRequest(int honor)
	{
		_parameters = new Parameters(PlayerId.Token, honor);
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/recruitment-constraints", parametersJson);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.ChangeDescriptionGuildRequest);
	}

	private class Parameters
	{
		public string token;
		public Constraints constraints;

		/// <summary>
		/// Example: honor 500 serializes as the token field plus constraints holding minimumHonor
		/// 500; no range check is made here.
		/// </summary>
		public Parameters(string playerToken, int honor)
		{
			token = playerToken;
			constraints = new Constraints();
			constraints.minimumHonor = honor;
		}

		public class Constraints
		{
			public int minimumHonor;
		}
	}
}
