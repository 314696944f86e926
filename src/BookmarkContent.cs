/*
 * Drives one row of the bookmarks popup for a BookmarkEntry. Setup fills the name, spoils and
 * honor labels and the note, wires the check and remove buttons, and registers the row with its
 * parent popup. The parent reads ID and Note from each row when it closes, to save edits. The
 * check button closes the parent before focusing the castle, and the remove button asks the parent
 * to drop the row.
 */
using UnityEngine;

public class BookmarkContent : MonoBehaviour
{
	public SpriteText _name;
	public SpriteText _honorText;
	public SpriteText _stoneText;
	public SpriteText _silverText;
	public SpriteText _text;
	public UIButton _checkBtn;
	public UIButton _removeBtn;
	public UITextField _textField;

	private BookmarkEntry _bookmarkEntry;
	private BookmarksPopup _parentPopup;

	public string ID
	{
		get { return _bookmarkEntry.id; }
	}

	public BookmarkEntry InternalBookmark
	{
		get { return _bookmarkEntry; }
	}

	public void Setup(BookmarkEntry be, BookmarksPopup parentPopup)
	{
		_bookmarkEntry = be;
		_name.Text = _bookmarkEntry.name;

		if (!string.IsNullOrEmpty(_bookmarkEntry.note))
		{
			// With singleEdit on, a saved note is shown as static text, moved under the text
			// field's parent, and the field is deactivated. Otherwise the note goes into the
			// editable field and its sprite text.
			if (CacheBookmarks.singleEdit)
			{
				_text.gameObject.transform.parent = _textField.gameObject.transform.parent;
				_text.Text = _bookmarkEntry.note;
				_textField.gameObject.SetActiveRecursively(false);
			}
			else
			{
				_textField.Text = _bookmarkEntry.note;
				_textField.spriteText.Text = _bookmarkEntry.note;
			}
		}

		_stoneText.Text = NumberUtil.NumberToApproximateString(_bookmarkEntry.stoneSpoils);
		_silverText.Text = NumberUtil.NumberToApproximateString(_bookmarkEntry.silverSpoils);
		_honorText.Text = _bookmarkEntry.honor.ToString();

		_checkBtn.scriptWithMethodToInvoke = this;
		_checkBtn.methodToInvoke = "CheckLocation";

		_removeBtn.scriptWithMethodToInvoke = this;
		_removeBtn.methodToInvoke = "RemoveBookmark";

		_parentPopup = parentPopup;
		_parentPopup.AddChangedBookmarkEntry(this);
	}

	/// <summary>
	/// Returns the text field's contents when the field exists and is enabled; otherwise returns
	/// the static text.
	/// </summary>
	public string Note
	{
		get
		{
			if (_textField != null && _textField.enabled)
			{
				return _textField.Text;
			}
			return _text.Text;
		}
	}

	private void CheckLocation()
	{
		AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Bookmark);
		// The popup is closed first so that OnClosePopup saves pending notes. The castle is then
		// focused with no attack id.
		_parentPopup.OnClosePopup();
		WorldMapHUD.Instance.OnFocusEnemyCastle(ID, _bookmarkEntry.position, null);
	}

	private void RemoveBookmark()
	{
		_parentPopup.RemoveBookmark(_bookmarkEntry.id);
	}
}
