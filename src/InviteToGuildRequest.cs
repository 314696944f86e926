/*
 * Posts a guild invitation for another player and maps the failure details to a FailureReason that
 * the caller reads with GetFailureReason. Only unrecognised failures go on to the shared base
 * failure handling.
 */
using UnityEngine;
using System;
using JsonFx.IO;
using JsonFx.Json;

public class InviteToGuildRequest : SingleServerRequest 
{
	public enum FailureReason
	{
		PlayerHasAlreadyBeenInvited,
		PlayerDoesNotHavePermission,
		PlayerAlreadyInAGuild,
		InvalidGuildId,
		Unknown,
		NoFailure
	}

	class Parameters
	{
		public string token;
		public string invitePlayer;
	}
	
	private Parameters _parameters;
	/// <summary>
	/// Remains NoFailure until ReactOnFailure runs, so this value covers both a success and a
	/// request that has not finished.
	/// </summary>
	private FailureReason _failureReason = FailureReason.NoFailure;

	public InviteToGuildRequest(string playerIdToInvite)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.invitePlayer = playerIdToInvite;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/invite", json); 
	}
	
	protected override void ReactOnFailure (string details)
	{
		// Matching is by substring, and the first match wins: details containing both 672 and 668
		// give PlayerHasAlreadyBeenInvited.
		if (details.Contains ("672"))
		{
			_failureReason = FailureReason.PlayerHasAlreadyBeenInvited;
		}
		else if (details.Contains ("673"))
		{
			_failureReason = FailureReason.PlayerDoesNotHavePermission;
		}
		else if(details.Contains("668"))
		{
			_failureReason = FailureReason.PlayerAlreadyInAGuild;
		}
		else if(details.Contains("678"))
		{
			_failureReason = FailureReason.InvalidGuildId;
		}
		else
		{
			_failureReason = FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.CreateGuildRequest);
		}
	}

	public FailureReason	GetFailureReason()
	{
		return _failureReason;
	}
}
