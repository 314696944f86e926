/*
 * Sends a JSON POST that puts the player, identified by token, into the guild with the given id.
 * On failure the server details are scanned for known codes and mapped to a FailureReason, which
 * callers read through GetFailureReason. The reason stays NoFailure until a failure is handled.
 */
using JsonFx.Json;

public class EnterGuildRequest : SingleServerRequest
{
	public enum FailureReason : int
	{
		GuildNotExist								= 0,
		AlreadyInAGuild 						= 1,
		GuildIsAlreadyComplete			= 2,
		GuildIsNotOpen							= 3,
		NotEnoughHonor							= 4,
		Unknown											= 5,
		NoFailure										= 6
	}
	
	Parameters _parameters;
	FailureReason _failureReason = FailureReason.NoFailure;
	
	public EnterGuildRequest(string guildId)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.guildId = guildId;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string request = JsonWriter.Serialize (_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/enter", request);
	}
	
	protected override void ReactOnFailure (string details)
	{
		// Codes are tested in order by substring, so the first code found in the text decides the
		// reason.
		if (details.Contains("668"))
		{
			_failureReason = FailureReason.AlreadyInAGuild;
		}
		else if (details.Contains ("669"))
		{
			_failureReason = FailureReason.GuildIsAlreadyComplete;
		}
		else if (details.Contains ("670"))
		{
			_failureReason = FailureReason.GuildIsNotOpen;
		}
		else if (details.Contains ("678"))
		{
			_failureReason = FailureReason.GuildNotExist;
		}
		else if (details.Contains ("688"))
		{
			_failureReason = FailureReason.NotEnoughHonor;
		}
		else
		{
			_failureReason = FailureReason.Unknown;
			
			// Only unrecognised failures reach the shared handler, tagged with
			// GameRequests.CreateGuildRequest.
			ReactOnFailure(details, GameRequests.CreateGuildRequest);
		}
	}
	
	public FailureReason GetFailureReason()
	{
		return _failureReason;
	}
	
	class Parameters 
	{
		public string token;
		public string guildId;
	}
}
