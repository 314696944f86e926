/*
 * Accepts or refuses a guild invitation by posting the guild id to an endpoint chosen by
 * AcceptInvite. ReactOnFailure maps four codes to reasons, checked in order with the first match
 * winning. Anything else is Unknown and goes to the base failure handling.
 */
using UnityEngine;
using System;
using JsonFx.IO;
using JsonFx.Json;

public class ResponseInviteGuildRequest : SingleServerRequest 
{
	public enum FailureReason
	{
		GuildNotExist,
		AlreadyInAGuild,
		GuildIsAlreadyComplete,
		GuildIsNotOpen,
		Unknown,
		NoFailure
	}

	class Parameters
	{
		public string token;
		public string guildId;
	}
	
	private Parameters _parameters;
	private FailureReason _failureReason = FailureReason.NoFailure;
	
	/// <summary>
	/// Set once in the constructor; it only chooses the endpoint, because the posted body is the
	/// same for both answers.
	/// </summary>
	public bool AcceptInvite { get; protected set; }

	public ResponseInviteGuildRequest(string guildId, bool acceptInvite)
	{
		AcceptInvite = acceptInvite;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.guildId = guildId;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + UrlRespnse(), json); 
	}

	private string UrlRespnse()
	{
		if (AcceptInvite)
		{
			return "/guilds/invite/accept";
		}
		
		return "/guilds/invite/refuse";
	}
	
	protected override void ReactOnFailure (string details)
	{
		// The substring checks run in this order, so details holding both 668 and 678 give
		// AlreadyInAGuild.
		if (details.Contains ("668"))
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
		else
		{
			_failureReason = FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.ResponseInviteGuildRequest);
		}
	}
	
	public FailureReason	GetFailureReason()
	{
		return _failureReason;
	}
}
