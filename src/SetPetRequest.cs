/*
 * Equips a pet on the main or defense team, choosing the endpoint by isMainTeam and sending the
 * token and pet id. Only a main-team change reports progress on the Pet mission objective;
 * failures go to the shared handler.
 */
using UnityEngine;
using JsonFx.Json;

public class SetPetRequest : SingleServerRequest
{
	private Parameters _parameters;

	private bool _isMainTeam;
	
	private class Parameters
	{
		public string token;
		public string pet;
	}
	
	public SetPetRequest(string id, bool isMainTeam)
	{
		_isMainTeam = isMainTeam;
		
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.pet = id;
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
			return "/players/pet/use";
		}
		else
		{
			return "/players/defenseTeam/pet/use";
		}
	}

	/// <summary>
	/// Defense-team pets do not count toward the mission.
	/// </summary>
	protected override void UpdateCacheOnSuccess ()
	{
		if (_isMainTeam) {
			CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.Pet);
		}
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.SetPetRequest);
	}
}
