/*
 * Posts a request to remove a member from the guild. A failure whose details mention 673 becomes
 * PlayerDoesNotHavePermission for the caller. Every other failure is marked Unknown and passed to
 * the base failure handling.
 */
using UnityEngine;
using System;
using JsonFx.IO;
using JsonFx.Json;

public class KickPlayerGuildRequest : SingleServerRequest 
{
	public enum FailureReason
	{
		PlayerDoesNotHavePermission,
		Unknown,
		NoFailure
	}

	class Parameters
	{
		public string token;
		public string kickPlayerId;
	}
	
	private Parameters _parameters;
	/// <summary>
	/// Stays NoFailure after a success, so read it only once the request has finished.
	/// </summary>
	private FailureReason _failureReason = FailureReason.NoFailure;
	
	public KickPlayerGuildRequest(string playerId)
	{
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.kickPlayerId = playerId;
	}
	
	protected override WWWRequest CreateWWWRequest ()
	{
		string json = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/guilds/kick", json); 
	}
	
	protected override void ReactOnFailure (string details)
	{
		if (details.Contains ("673"))
		{
			_failureReason = FailureReason.PlayerDoesNotHavePermission;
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
