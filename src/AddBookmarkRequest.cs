/*
 * Posts the player's token, a target id and a note to add a bookmark. On success it reports one
 * unit of progress on the bookmark objective to the mission cache.
 */
using JsonFx.Json;
using UnityEngine;

public class AddBookmarkRequest : SingleServerRequest
{
	private class Parameters {
		public string token;
		public string targetId;
		public string note;
	}
	
	private Parameters _parameters;
	
	public AddBookmarkRequest (string id, string note) {
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		_parameters.targetId = id;
		_parameters.note = note;
	}

	protected override WWWRequest CreateWWWRequest ()
	{
		string serialized = JsonWriter.Serialize (_parameters);
		string url = GameInfo.ServerUrl + "/players/bookmarks/add";
		return new WWWPostRequest (url, serialized);		
	}

	protected override void UpdateCacheOnSuccess() {
		CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.Bookmark);
	}
	
	protected override void ReactOnFailure(string details) {
	// 602 becomes an invalid player id desync. Failures whose text contains 659 are dropped
	// without any report, and all others go through the shared status-code handling.
	if(details.Contains("602")) {
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidPlayerId, details, GameRequests.AddbookMarkRequest, 602));
		} else if(!details.Contains("659")) {
			ReactOnFailure(details, GameRequests.AddbookMarkRequest);
		}
	}
}
