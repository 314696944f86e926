/*
 * Removes a batch of players from the bookmark list by posting the token and one targetId object
 * per id, in list order; an empty list sends an empty array. A failure whose details contain "602"
 * is reported as an invalid-player-id desync carrying the details, and other failures go to the
 * shared handler.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class RemoveFromBookmarkRequest : SingleServerRequest
{
	private Parameters _parameters;

	private class InternalParams
	{
		public string targetId;
	}

	private class Parameters
	{
		public string token;
		public InternalParams [] removedBookmarks;
	}
	
	public RemoveFromBookmarkRequest(List<string> ids)
	{
		_parameters = new Parameters ();
		_parameters.token = PlayerId.Token;
		
		// The array is sized from the list up front, and the loop fills each slot in order.
		_parameters.removedBookmarks = new InternalParams[ids.Count];
		
		int count = 0;
		foreach(var id in ids)
		{
			_parameters.removedBookmarks [count] = new InternalParams();
			_parameters.removedBookmarks [count].targetId = id;
			count++;
		}
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/bookmarks/remove", jsonString);
	}

	protected override void ReactOnFailure(string details)
	{
		if(details.Contains("602"))
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidPlayerId,
				details, GameRequests.RemoveFrombookmarkRequest, 602));
		}
		else
		{
			ReactOnFailure(details, GameRequests.RemoveFrombookmarkRequest);
		}
	}
}
