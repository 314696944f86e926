/// <summary>
/// Asks the server to create a guild from a name, status and crest, sending them with the player's
/// token as a JSON POST. Failure details are scanned for known server codes, and each match maps to
/// a FailureReason that the caller reads via GetFailureReason. Only unrecognized failures reach the
/// base handler, after the reason is set to Unknown.
/// </summary>
public class CreateGuildRequest : SingleServerRequest
{
	public enum FailureReason
	{
		PlayerLowLevel,
		InvalidGuildName,
		InvalidGuildStatus,
		NameAlreadyExists,
		AlreadyInAGuild,
		InsufficientFunds,
		InvalidCrest,
		Unknown,
		NoFailure
	}
	
	private Parameters _parameters;
	private FailureReason _failureReason = FailureReason.NoFailure;
	
	public CreateGuildRequest(string guildName, GuildStatus guildStatus, CrestDescription crest)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.guildName = guildName;
		// Status is sent as the enum member's name in lower case, not as its number.
		_parameters.guildStatus = guildStatus.ToString().ToLower();
		_parameters.crest = crest;
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string parametersJson = JsonFx.Json.JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/create", parametersJson);
	}

	protected override void ReactOnFailure(string details)
	{
		// Checks run in order and the first code found as a substring wins, so details holding
		// both 663 and 601 yield PlayerLowLevel.
		if (details.Contains("663"))
		{
			_failureReason = FailureReason.PlayerLowLevel;
		}
		else if (details.Contains("664"))
		{
			_failureReason = FailureReason.InvalidGuildStatus;
		}
		else if (details.Contains("665"))
		{
			_failureReason = FailureReason.InvalidGuildName;
		}
		else if (details.Contains("667"))
		{
			_failureReason = FailureReason.NameAlreadyExists;
		}
		else if (details.Contains("668"))
		{
			_failureReason = FailureReason.AlreadyInAGuild;
		}
		else if (details.Contains("601"))
		{
			_failureReason = FailureReason.InsufficientFunds;
		}
		else if (details.Contains("675"))
		{
			_failureReason = FailureReason.InsufficientFunds;
		}
		else
		{
			_failureReason = FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.CreateGuildRequest);
		}
	}

	public FailureReason GetFailureReason()
	{
		return _failureReason;
	}
	
	private class Parameters
	{
		public string token;
		public string guildName;
		public string guildStatus;
		/// <summary>
		/// JsonWriter serializes the crest object as nested JSON inside the body.
		/// </summary>
		public CrestDescription crest;
	}
}
