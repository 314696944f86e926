/*
 * Fetches the player's attack log with a GET keyed by token and deserializes it on a background
 * thread. On success it hands the attacker list to CacheAttackers.
 */
using JsonFx.Json;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class BattleLogRequest : SingleServerRequest 
{    
	public SchemaAttackers[] _attackersList;
	
	public class Response {
		public int attacks;
		public SchemaAttackers[] logs;
	}

	public BattleLogRequest() : base() {}

	protected override WWWRequest CreateWWWRequest() {
		// The token travels in the URL path, not in a body.
		string url = GameInfo.ServerUrl + "/pvp/token/" + PlayerId.Token + "/attackslog";
		return new WWWGetRequest(url);
	}
	
	protected override IEnumerator ProcessResponse(string jsonResponse) {
		ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
		// Yields one frame at a time until the background deserialization finishes.
		while (!deserialization.IsDone())
			yield return null;
		
		// Only the log entries are kept from the response.
		_attackersList = deserialization.GetResult().logs;
	}

	protected override void UpdateCacheOnSuccess()
	{
		CacheAttackers.NotifyInfoLoaded(_attackersList);
	}

	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.BattleLogRequest, 0);
	}
}
