/*
 * Renames the player on the server and, on success, applies the change locally: new name, gold
 * payment, rename counter and mission progress. Known server codes in the failure details map to
 * FailureReason values that callers read through GetFailureReason.
 */
using UnityEngine;
using JsonFx.Json;

public class RenameUserRequest : SingleServerRequest
{
	private Parameters _parameters;
	
	/// <summary>
	/// This cost is not part of the request body; it is used only to charge gold locally on
	/// success.
	/// </summary>
	private int _renameCost;
	
	public FailureReason _failureReason;
	
	public enum FailureReason
	{
		UsernameTaken,
		InvalidUsername,
		ForbiddenNameSize,
		ForbiddenWords,
		InvalidCharacters,
		SameUsername,
		Unknown,
		NoFailure
	}
	
	public RenameUserRequest(string newName, int renameCost)
	{
		_failureReason = FailureReason.NoFailure;
		
		_renameCost = renameCost;
		
		_parameters = new Parameters ();
		_parameters.username = newName;
		_parameters.token = PlayerId.Token;
	}

	private class Parameters
	{
		public string username;
		public string token;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/rename", jsonString);
	}
	
	/// <summary>
	/// Codes are matched as substrings in this order, so the first one found wins. Only
	/// unrecognised failures reach the shared handler.
	/// </summary>
	protected override void ReactOnFailure(string details)
	{
		if(details.Contains("623"))
		{
			_failureReason = FailureReason.UsernameTaken;
		}
		else if(details.Contains("624"))
		{
			_failureReason = FailureReason.InvalidUsername;
		}
		else if(details.Contains("636"))
		{
			_failureReason = FailureReason.ForbiddenNameSize;
		}
		else if(details.Contains("637"))
		{
			_failureReason = FailureReason.ForbiddenWords;
		}
		else 
		{
			_failureReason = FailureReason.Unknown;
			ReactOnFailure(details, GameRequests.RenameUserRequest);
		}
	}

	protected override void UpdateCacheOnSuccess ()
	{
		CacheTeamInfo.SetPlayerName(_parameters.username);
		
		// A rename costing 0 or less skips both the payment and the gold-spent log.
		if(_renameCost > 0)
		{
			CacheTeamInfo.Pay(new Price(Currency.Gold, _renameCost), false);
			AnalyticsManager.Instance.Logger.LogGoldSpent(AnalyticsLogger.GoldSpentEvents.Other, _renameCost);
		}

		CacheTeamInfo.AddRenamedTimes();
		CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.Rename);
	}
	
	public RenameUserRequest.FailureReason GetFailureReason()
	{
		return _failureReason;
	}
}
