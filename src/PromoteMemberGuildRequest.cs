/*
 * Promotes or demotes a guild member through one class. The flag picks both which id field is
 * filled and which endpoint receives the POST. Failures mentioning 673 or 674 become specific
 * reasons; any other failure is Unknown and goes to the base failure handling.
 */
using UnityEngine;
using System;
using JsonFx.IO;
using JsonFx.Json;

public class PromoteMemberGuildRequest : SingleServerRequest 
{
	public enum FailureReason
	{
		PlayerDoesNotHavePermission,
		MaxNumberOfGuardiansReached,
		Unknown,
		NoFailure
	}
	
	class Parameters
	{
		public string token;
		public string promotedPlayerId;
		public string demotedPlayerId;
	}

	private Parameters _parameters;
	private FailureReason _failureReason = FailureReason.NoFailure;

	public bool PromotePlayer { get; protected set; }

	public PromoteMemberGuildRequest(string memberId, bool promote)
	{
		PromotePlayer = promote;
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		
		// Only one of the two id fields is set; the other stays null.
		if (promote)
		{
			_parameters.promotedPlayerId = memberId;
		}
		else
		{
			_parameters.demotedPlayerId = memberId;
		}
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + UrlRespnse(), json); 
	}

	private string UrlRespnse()
	{
		// PromotePlayer is fixed in the constructor, so the endpoint always matches the id field
		// that was filled.
		if (PromotePlayer)
		{
			return "/guilds/promote";
		}

		return "/guilds/demote";
	}
	
	protected override void ReactOnFailure (string details)
	{
		if (details.Contains ("673"))
		{
			_failureReason = FailureReason.PlayerDoesNotHavePermission;
		}
		else if (details.Contains ("674"))
		{
			_failureReason = FailureReason.MaxNumberOfGuardiansReached;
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
