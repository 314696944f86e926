/*
 * Lists bookmarked castles in a single lazily created popup, and saves note edits and removals
 * when it closes. Init registers with PopupManager, adds an optional unsaved entry at the top
 * followed by every cached bookmark, and animates in. Each BookmarkContent row registers itself
 * through AddChangedBookmarkEntry. OnClosePopup runs once per popup: it writes the new entry and
 * changed notes to CacheBookmarks, then plays the out animation. Removed ids are deleted only
 * after that animation finishes, just before the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BookmarksPopup : MonoBehaviour
{
	private const string noEntriesLogMessage = "Add a player by tapping the bookmark in the Castle Pop Up.";

	public UIButton _closeButton;
	public SpriteText _lastUpdateTime;
	public UIScrollList _scrollList;
	public BookmarkContent _contentPrefab;
	public InOutAnimation _inOutAnim;
	/// <summary>
	/// Seconds since the last server update. Init seeds it, and Update advances it each frame for
	/// the label.
	/// </summary>
	private float _secondsAgo;
	public SpriteText _noentriesLog;
	public SpriteText _maxEntriesLabel;
	public SpriteText _currentEntrieLabel;

	/// <summary>
	/// Holds every row set up in this popup, not only edited ones; each is compared against the
	/// cache on close.
	/// </summary>
	private List<BookmarkContent> _updatedBookmarks;
	/// <summary>
	/// Ids removed in this session. They are skipped when saving notes and deleted from the cache
	/// after the out animation.
	/// </summary>
	private List<string> _removedBookmarks;
	private BookmarkEntry _newEntry;
	private UpperTileInfoCastle _newEntryInfos;
	private BookmarkContent _newContentToEdit;
	/// <summary>
	/// Set by a drag and cleared by a press, so a touch that ended a scroll does not focus a text
	/// field.
	/// </summary>
	private bool _scrolledList;

	private static BookmarksPopup _instance = null;

	public bool IsProcessing { get; protected set; }

	public static BookmarksPopup Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Instantiate(MapPrefabBank.Instance.bookmarksPopup) as BookmarksPopup;
			}
			return _instance;
		}
	}

	/// <summary>
	/// A castle that is not yet bookmarked is offered as a new entry with an empty note, and its
	/// text field is focused once the in animation ends. Otherwise the list opens without a new
	/// entry.
	/// </summary>
	public void InitWithNewEntry(UpperTileInfoCastle focusID)
	{
		if (!CacheBookmarks.CheckBookmarkForUser(focusID.id))
		{
			_newEntryInfos = focusID;
			_inOutAnim.EventInAnimationFinished += FocusEntry;
			Init(new BookmarkEntry(_newEntryInfos, string.Empty));
		}
		else
		{
			Init(null);
		}
	}

	private void FocusEntry()
	{
		if (_newContentToEdit != null && _newContentToEdit._textField != null)
		{
			UIManager.instance.FocusObject = _newContentToEdit._textField;
		}
	}

	/// <summary>
	/// Returns early if a popup of this type is already registered. The new entry row is added
	/// before the cached bookmarks, so it sits first and counts toward the displayed entry count,
	/// even though it is not saved until close.
	/// </summary>
	public void Init(BookmarkEntry newEntry = null)
	{
		if (PopupManager.Instance.GetPopupOfType<BookmarksPopup>() != null)
		{
			return;
		}

		IsProcessing = false;
		PopupManager.Instance.RegisterPopup(this, false, true);

		_maxEntriesLabel.Text = "/" + CacheBookmarks.BookmarkEntriesLimit().ToString();

		_removedBookmarks = new List<string>();
		_updatedBookmarks = new List<BookmarkContent>();

		_closeButton.scriptWithMethodToInvoke = this;
		_closeButton.methodToInvoke = "OnClosePopup";

		if (newEntry != null)
		{
			GameObject newItem = Instantiate(_contentPrefab.gameObject) as GameObject;
			BookmarkContent newContent = newItem.GetComponent<BookmarkContent>();
			_scrollList.AddItem(newItem);
			newContent.Setup(newEntry, this);
			_newContentToEdit = newContent;
			_newEntry = newEntry;
		}

		foreach (BookmarkEntry entry in CacheBookmarks.Bookmarks().Values)
		{
			GameObject item = Instantiate(_contentPrefab.gameObject) as GameObject;
			BookmarkContent content = item.GetComponent<BookmarkContent>();
			_scrollList.AddItem(item);
			content.Setup(entry, this);
		}

		_currentEntrieLabel.Text = _scrollList.Count.ToString();

		_secondsAgo = CentralCache.GetTimeSinceLastServerUpdate(CentralCache.infoTime);
		_lastUpdateTime.Text = TimeUtil.SecondsToString((int)_secondsAgo) + " ago.";

		_scrollList.AddInputDelegate(InputDelegate);

		Refresh();

		StartCoroutine(OpenPopup());
	}

	/// <summary>
	/// Finds the text field under a touch by hand. On TAP or RELEASE with no drag since the press,
	/// each active row's text field collider is ray-tested, and the first hit gets focus.
	/// </summary>
	private void InputDelegate(ref POINTER_INFO info)
	{
		if (info.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			_scrolledList = false;
		}
		else if (info.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			_scrolledList = true;
		}
		else if (!_scrolledList)
		{
			if (info.evt == POINTER_INFO.INPUT_EVENT.TAP || info.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
			{
				for (int i = 0; i < _scrollList.Count; i++)
				{
					BookmarkContent content = _scrollList.GetItem(i).gameObject.GetComponent<BookmarkContent>();
					if (content.gameObject.active)
					{
						if (content._textField.collider.bounds.IntersectRay(info.ray))
						{
							UIManager.instance.FocusObject = content._textField;
							break;
						}
					}
				}
			}
		}
	}

	private void Refresh()
	{
		_currentEntrieLabel.Text = _scrollList.Count.ToString();

		if (_scrollList.Count != 0)
		{
			_noentriesLog.Text = string.Empty;
			_noentriesLog.gameObject.SetActiveRecursively(false);
		}
		else
		{
			_noentriesLog.Text = noEntriesLogMessage;
			_noentriesLog.gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Samples the start pose, waits one frame, then plays the in animation.
	/// </summary>
	private IEnumerator OpenPopup()
	{
		_inOutAnim.SampleInAnimationStart();
		yield return null;
		_inOutAnim.PlayInAnimation(0f);
		_inOutAnim.EventOutAnimationFinished += OnOutAnimationFinished;
	}

	private void OnDestroy()
	{
		_instance = null;
		PopupManager.UnregisterPopup(this);
	}

	public void AddChangedBookmarkEntry(BookmarkContent bc)
	{
		_updatedBookmarks.Add(bc);
	}

	/// <summary>
	/// IsProcessing stops a second close, from the close button or a row's check button, from
	/// saving twice or restarting the out animation.
	/// </summary>
	public void OnClosePopup()
	{
		if (IsProcessing)
		{
			return;
		}

		IsProcessing = true;
		UpdateBookmarksOnClose();
		_inOutAnim.PlayOutAnimation(0f);
	}

	private void Update()
	{
		_secondsAgo += Time.deltaTime;
		_lastUpdateTime.Text = TimeUtil.SecondsToString((int)_secondsAgo) + " ago.";
	}

	private void OnOutAnimationFinished()
	{
		_inOutAnim.EventOutAnimationFinished -= OnOutAnimationFinished;
		CacheBookmarks.DeleteBookmarks(_removedBookmarks);
		Destroy(gameObject);
	}

	/// <summary>
	/// The new entry goes through AddBookmark with the stored castle info and the row's note. An
	/// existing bookmark is updated only if its note changed and the new note is not empty, so
	/// clearing a note keeps the stored one. The cached entry is edited in place before the list is
	/// handed to CacheBookmarks.
	/// </summary>
	private void UpdateBookmarksOnClose()
	{
		if (_updatedBookmarks.Count > 0)
		{
			List<BookmarkEntry> changedEntries = new List<BookmarkEntry>();

			foreach (BookmarkContent content in _updatedBookmarks)
			{
				if (_removedBookmarks.Contains(content.ID))
				{
					continue;
				}

				if (_newEntry != null && content.ID == _newEntry.id)
				{
					CacheBookmarks.AddBookmark(content.ID, _newEntryInfos, content.Note);
				}
				else
				{
					BookmarkEntry entry;
					if (CacheBookmarks.Bookmarks().TryGetValue(content.ID, out entry) && content.Note != entry.note && !string.IsNullOrEmpty(content.Note))
					{
						entry.note = content.Note;
						changedEntries.Add(entry);
					}
				}
			}

			CacheBookmarks.UpdateBookmarksNotes(changedEntries);
		}
	}

	/// <summary>
	/// Drops the first row with this id from the list and records the id for deletion on close. The
	/// entry count and the empty message are then refreshed.
	/// </summary>
	public void RemoveBookmark(string id)
	{
		for (int i = 0; i < _scrollList.Count; i++)
		{
			IUIListObject item = _scrollList.GetItem(i);
			if (item.gameObject.GetComponent<BookmarkContent>().ID == id)
			{
				_scrollList.RemoveItem(i, true);
				_removedBookmarks.Add(item.gameObject.GetComponent<BookmarkContent>().ID);
				_currentEntrieLabel.Text = _scrollList.Count.ToString();
				break;
			}
		}

		Refresh();
	}
}
