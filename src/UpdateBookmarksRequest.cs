/*
 * Sends edited bookmark notes to the server, copying each entry's id and note into a JSON body
 * along with the player token. Failures whose details mention 602 are reported as an invalid
 * player id desync; every other failure goes through the shared handler.
 */
using JsonFx.Json;
using System.Collections.Generic;

public class UpdateBookmarksRequest : SingleServerRequest
{
	private class InternalParams
	{
		public string targetId;

		public string note;
	}

	private class Parameters
	{
		public string token;

		public InternalParams[] updatedBookmarks;
	}

	private Parameters _parameters;

	public UpdateBookmarksRequest(List<BookmarkEntry> entries)
	{
		_parameters = new Parameters();
		// The array is sized from the list count, so an empty list posts an empty array.
		_parameters.updatedBookmarks = new InternalParams[entries.Count];
		_parameters.token = PlayerId.Token;
		int index = 0;
		foreach (BookmarkEntry entry in entries)
		{
			_parameters.updatedBookmarks[index] = new InternalParams();
			_parameters.updatedBookmarks[index].targetId = entry.id;
			_parameters.updatedBookmarks[index].note = entry.note;
			index++;
		}
	}

	protected override WWWRequest CreateWWWRequest()
	{
		string json = JsonWriter.Serialize(_parameters);
		string url = GameInfo.ServerUrl + "/players/bookmarks/edit";
		return new WWWPostRequest(url, json);
	}

	protected override void ReactOnFailure(string details)
	{
		// This is a plain substring test, so any details text containing 602 takes this branch.
		if (details.Contains("602"))
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidPlayerId, details, GameRequests.UpdateBookmarksRequest, 602));
		}
		else
		{
			ReactOnFailure(details, GameRequests.UpdateBookmarksRequest);
		}
	}
}
