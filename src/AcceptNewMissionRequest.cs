/*
 * Posts the player's token and a mission id to accept that mission. After the server succeeds, it
 * logs a mission start with analytics, using the mission type read from the mission cache by the
 * same id.
 */
using JsonFx.Json;
using UnityEngine;

public class AcceptNewMissionRequest : SingleServerRequest
{
	
	class Parameters
	{
		public string token;
		public string missionId;
	}
	
	private Parameters _parameters;
	
	public AcceptNewMissionRequest (string missionId)
	{
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.missionId = missionId;
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		string serialized = JsonWriter.Serialize (_parameters);
		string url = GameInfo.ServerUrl + "/players/missions/accept";
		return new WWWPostRequest (url, serialized);
	}
	
	protected override void UpdateCacheOnSuccess()
	{
		AnalyticsManager.Instance.Logger.LogMissionStart (CacheMission.GetMission (_parameters.missionId).Type);
	}
	
	protected override void ReactOnFailure(string details) {
		// Failure text containing 602 is reported as an invalid player id desync. Every other
		// failure goes through the shared status-code handling in ServerRequest.
		if(details.Contains("602")) {
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidPlayerId, details, GameRequests.AcceptNewMissionRequest, 602));
		} else {
			ReactOnFailure(details, GameRequests.AcceptNewMissionRequest);
		}
	}
}
