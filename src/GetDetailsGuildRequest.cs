/// <summary>
/// Fetches one guild's full details with a GET whose path carries the guild id and token. It
/// deserializes the reply into GuildInfo and normalizes it before the caller reads it. Code 678 in
/// a failure becomes GuildNotExist; any other failure is Unknown and goes to the base handler.
/// </summary>
public class GetDetailsGuildRequest : SingleServerRequest
{
	public enum FailureReason {GuildNotExist, Unknown, NoFailure}

	public GuildDetailedInfo GuildInfo { get; protected set; }

	private Parameters _parameters;
	private FailureReason _failureReason = FailureReason.NoFailure;

	public GetDetailsGuildRequest(string guildId)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.guildId = guildId;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		// Only the URL path carries the values, so the Parameters object is never serialized for
		// this request.
		return new WWWGetRequest(GameInfo.ServerUrl + "/guilds/" + _parameters.guildId + "/token/" +  _parameters.token);
	}

	protected override System.Collections.IEnumerator ProcessResponse(string jsonResponse)
	{
		var deserialization = new ThreadedJsonDeserialization<GuildDetailedInfo>(jsonResponse);
		// Polls the deserialization and yields once per check, so the enumerator's caller keeps
		// running until the result is ready.
		while (!deserialization.IsDone())
		{
			yield return null;
		}
		GuildInfo = deserialization.GetResult();
		// Each member's role comes from the list it sits in: the leader, the guardians and the
		// ordinaries are stamped here rather than read from the reply.
		if (GuildInfo != null)
		{
			GuildInfo.leader.Role = GuildMemberRole.Leader;
			foreach (var member in GuildInfo.guardians)
				member.Role = GuildMemberRole.Guardian;
			foreach (var member in GuildInfo.ordinaries)
				member.Role = GuildMemberRole.Ordinary;
			
			// A negative minimum honor is clamped, so -5 becomes 0.
			if (GuildInfo.MinimumHonor < 0)
			{
				GuildInfo.MinimumHonor = 0;
			}
		}
	}

	protected override void ReactOnFailure(string details)
	{
		if (details.Contains("678"))
		{
			_failureReason = FailureReason.GuildNotExist;
		}
		else
		{
			_failureReason = FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.GetDetailsGuildRequest);
		}
	}

	public FailureReason GetFailureReason()
	{
		return _failureReason;
	}
	
	private class Parameters
	{
		public string token;
		public string guildId;
	}
}
