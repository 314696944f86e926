/*
 * Holds the player's bookmarks in a static dictionary keyed by target id, which Init builds from
 * the player record. Adding, updating and deleting change the dictionary at once and queue a
 * matching server request, so the cache shows the change before the server answers. Init must run
 * first, since every other member reads the dictionary.
 */
using System.Collections.Generic;
public static class CacheBookmarks
{
	public static bool singleEdit = false;
	
	static Dictionary<string, BookmarkEntry> _descriptions;

	public static Dictionary<string, BookmarkEntry> Bookmarks()
	{
		return _descriptions;
	}
	
	public static void Init(SchemaPlayer player)
	{
		_descriptions = new Dictionary<string, BookmarkEntry>();
		if(player.bookmarks != null)
		{
			foreach(SchemaBookmark bookmark in player.bookmarks)
			{
				BookmarkEntry entry = new BookmarkEntry(bookmark);
				// When the player record holds the same target id twice, the first entry is kept.
				if(!_descriptions.ContainsKey(bookmark.targetId))
					_descriptions.Add(bookmark.targetId, entry);
			}
		}
	}
	
	public static bool CheckBookmarkForUser(string id)
	{
		return _descriptions.ContainsKey(id);
	}

	/// <summary>
	/// Adds the bookmark with an empty note when it is absent; otherwise deletes it through a
	/// one-item list.
	/// </summary>
	public static void ToogleBookmark(string id, UpperTileInfoCastle castleInfo)
	{
		if (!_descriptions.ContainsKey(id))
		{
			AddBookmark(id, castleInfo, string.Empty);
		}
		else
		{
			List<string> entries = new List<string>();
			entries.Add(id);
			DeleteBookmarks(entries);
		}
	}

	public static int BookmarkEntriesLimit()
	{
		return TBTable.Info.Constants.bookmarksLimit;
	}

	public static int CurrentBookmarkEntries()
	{
		return _descriptions.Count;
	}

	public static void TryUpdateInfo(UpperTileInfoCastle castleInfo)
	{
		BookmarkEntry entry = null;
		if (_descriptions.TryGetValue(castleInfo.id, out entry))
		{
			entry = new BookmarkEntry(castleInfo, entry.note);
			_descriptions.Remove(castleInfo.id);
			_descriptions.Add(castleInfo.id, entry);
		}
	}

	/// <summary>
	/// The id must not already be cached, because Dictionary.Add throws on a duplicate key;
	/// ToogleBookmark checks this first. Always returns true.
	/// </summary>
	public static bool AddBookmark(string id, UpperTileInfoCastle castleInfo, string note)
	{
		AddBookmarkRequest request = new AddBookmarkRequest(id, note);
		RequestQueue.Instance.Add(request);

		BookmarkEntry entry = new BookmarkEntry(castleInfo, note);
		_descriptions.Add(id, entry);

		return true;
	}

	public static void UpdateBookmarksNotes(List<BookmarkEntry> updates)
	{
		// Only updates whose id is cached are applied and sent, and no request is queued when none
		// match.
		List<BookmarkEntry> validUpdates = new List<BookmarkEntry>();
		foreach (BookmarkEntry entry in updates)
		{
			BookmarkEntry cacheEntry = null;
			if (_descriptions.TryGetValue(entry.id, out cacheEntry))
			{
				cacheEntry.note = entry.note;
				_descriptions.Remove(entry.id);
				_descriptions.Add(cacheEntry.id, cacheEntry);
				validUpdates.Add(cacheEntry);
			}
		}

		if (validUpdates.Count > 0)
		{
			UpdateBookmarksRequest request = new UpdateBookmarksRequest(validUpdates);
			RequestQueue.Instance.Add(request);
		}
	}

	public static void DeleteBookmarks(List<string> ids)
	{
		if (ids.Count > 0)
		{
			foreach (string id in ids)
			{
				_descriptions.Remove(id);
			}
			// One request carries all the ids, including any that were not in the cache.
			RemoveFromBookmarkRequest request = new RemoveFromBookmarkRequest(ids);
			RequestQueue.Instance.Add(request);
		}
	}
}
