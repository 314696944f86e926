/*
 * Assigns a mercenary to either the main team or the defense team, picking the endpoint by the
 * isMainTeam flag. Both constructors send only the token and the mercenary id. On success,
 * progress for the Mercenary objective is reported only for the main team.
 */
using UnityEngine;
using JsonFx.Json;

public class SetMercenaryRequest : SingleServerRequest
{
	private Parameters _parameters;

	private bool _isMainTeam;
	
	private class Parameters
	{
		public string token;
		public string mercenary;
	}
	
	public SetMercenaryRequest(SchemaMercenary info, bool isMainTeam)
	{
		_isMainTeam = isMainTeam;
		
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.mercenary = info._id;
	}

	/// <summary>
	/// This overload matches the schema one and is used when only the id is at hand.
	/// </summary>
	public SetMercenaryRequest(string mercenaryId, bool isMainTeam)
	{
		_isMainTeam = isMainTeam;
		
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.mercenary = mercenaryId;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + GetURL(), jsonString);
	}
	
	private string GetURL()
	{
		if (_isMainTeam)
		{
			return "/players/mercenary/use";
		}
		else
		{
			return "/players/defenseTeam/mercenary/use";
		}
	}

	protected override void UpdateCacheOnSuccess ()
	{
		if (_isMainTeam) {
			CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.Mercenary);
		}
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.SetMercenaryRequest);
	}
}
