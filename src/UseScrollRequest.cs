/*
 * Asks the server to use one scroll, sent by name and type as JSON. On success it consumes that
 * scroll in the local scroll cache and reports one unit of progress toward the Scroll mission
 * objective. Failures go to the base handler with this request's id.
 */
using UnityEngine;
using JsonFx.Json;

public class UseScrollRequest : SingleServerRequest {
	
	
	private Parameters _parameters;
	private SchemaScroll _scroll;
	
	class Parameters {
		public string token;
		public string scrollName;
		public string scrollType;
	}
	
	public UseScrollRequest(SchemaScroll scroll) {
		_scroll = scroll;
		
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		_parameters.scrollName = scroll.name.ToString();
		_parameters.scrollType = scroll.type.ToString();
	}
	
	protected override WWWRequest CreateWWWRequest () {
		string requestString = JsonWriter.Serialize(_parameters);
		
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/buildings/bazaar/scroll/use", requestString);
	}
		
	protected override void UpdateCacheOnSuccess () {
		CacheScrolls.Use(_scroll.name, _scroll.type);
		CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.Scroll);
	}
	
	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.UseScrollRequest, DesyncErrorValue.None);
	}
}
