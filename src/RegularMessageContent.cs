/*
 * Lays out one chat entry stacked top to bottom: a header with owner name, guild name or rank
 * title, crest icon and timestamp; then the message text; then an optional item card and player
 * card; then a divider. InitSystemBroadcast and InitRegularMessage position the pieces and record
 * local-space rects for the header, message and whole entry. The public area properties convert
 * those rects to world space using the transform's position and lossyScale.x. ChatContent reads
 * TotalArea afterwards to size the list item, and calls RefreshTime again later to update the
 * relative time.
 */
using UnityEngine;
using System;

using JsonFx.Json;

/// <summary>
/// Serializable so Unity can store title-to-color pairs in serialized fields.
/// </summary>
[Serializable]
public class RankingTitleColor {
	public RankingTitles _ranking;
	public Color _color;
}

public class RegularMessageContent : MonoBehaviour {

	/// <summary>
	/// Ages under 120 seconds, including negative ones from timestamps ahead of the corrected
	/// clock, show as "Now".
	/// </summary>
	private const int _minSecondsToUseLabel = 120;
	/// <summary>
	/// Extra space above the owner label added to the entry's top edge; InitPreviewContent enlarges
	/// it for previews.
	/// </summary>
	public float _offsetInitToHeader;

	public SpriteText _ownerNameLabel;
	public GameObject _nameDotIcon;
	public SpriteText _guildNameLabel;

	public GuildCrest _guildCrest;
	public PackedSprite _iconBackground;
	public float _guildIconXOffset = 0.02f;

	public SpriteText _timestampLabel;

	public float _offsetHeaderToMessage;
	public SpriteText _messageLabel;

	public ItemContent _itemInfoContent;
	public PlayerInfoContent _playerInfoContent;
	public float _offsetMesageToItemInfo;
	public float _offsetMesageToPlayerInfo;

	/// <summary>
	/// Gaps in local units between stacked pieces, applied by the Init methods while walking
	/// bottomPos downward.
	/// </summary>
	public float _offsetItemInfoToDivider;
	public float _offsetPlayerInfoToDivider;
	public float _offsetMessageToDivider;
	public float _previewOffset = 0.02f;
	public PackedSprite _dividerFrame;

	/// <summary>
	/// Local rect; HeaderArea scales every component by lossyScale.x and adds the world position,
	/// so x 0.1 at scale 2 and position x 5 becomes 5.2.
	/// </summary>
	private Rect _headerArea;
	public Rect HeaderArea {
		get {
			float aspectRatio = transform.lossyScale.x;
			return new Rect(transform.position.x + _headerArea.x * aspectRatio, transform.position.y + _headerArea.y * aspectRatio, _headerArea.width * aspectRatio , _headerArea.height * aspectRatio);
		}
	}

	private Rect _messageArea;
	public Rect MessageArea {
		get {
			float aspectRatio = transform.lossyScale.x;
			return new Rect(transform.position.x + _messageArea.x * aspectRatio, transform.position.y + _messageArea.y * aspectRatio, _messageArea.width * aspectRatio , _messageArea.height * aspectRatio);
		}
	}

	public string ItemInfo {
		get; protected set;
	}

	public string PlayerInfo {
		get; protected set;
	}

	/// <summary>
	/// Offset by this object's world position, while PlayerInfoArea uses the player card's own
	/// position.
	/// </summary>
	public Rect ItemInfoArea {
		get { 
			float aspectRatio = transform.lossyScale.x;
			return new Rect(transform.position.x + _itemInfoContent.ItemInfoArea.x * aspectRatio, 
			                transform.position.y + _itemInfoContent.ItemInfoArea.y * aspectRatio, 
			                _itemInfoContent.ItemInfoArea.width * aspectRatio, 
			                _itemInfoContent.ItemInfoArea.height * aspectRatio);
		}
	}

	public Rect PlayerInfoArea {
		get {
			float aspectRatio = transform.lossyScale.x;
			return new Rect(_playerInfoContent.transform.position.x + _playerInfoContent._areaContent.x * aspectRatio, 
			                _playerInfoContent.transform.position.y + _playerInfoContent._areaContent.y * aspectRatio, 
			                _playerInfoContent._areaContent.width * aspectRatio, 
			                _playerInfoContent._areaContent.height * aspectRatio);
		}
	}

	/// <summary>
	/// Left in local units, unlike the other area properties; ChatContent feeds it straight into
	/// list and collider sizes.
	/// </summary>
	Rect _totalArea;
	public Rect TotalArea {
		get {
			return _totalArea;
		}
	}

	/// <summary>
	/// With an icon, General shows the crest when both a crest and a guild name exist, and Guild
	/// also adds the role badge and hides the guild label when there is none; other tabs leave both
	/// icon renderers as they were. Either way both name labels move right by _guildIconXOffset,
	/// added on each call.
	/// </summary>
	void SetupMessageIcon(bool useIcon, ChatContent.ContentMessage messageInfo, ChatTab chatTab) {
		if (useIcon) {
			if (chatTab == ChatTab.General) {
				if (messageInfo.ownerGuildCrest != null && !String.IsNullOrEmpty(messageInfo.ownerGuild)) {
					_iconBackground.renderer.enabled = false;
					_guildCrest.renderer.enabled = true;
					_guildCrest.Setup(messageInfo.ownerGuildCrest);
				} else {
					_iconBackground.renderer.enabled = true;
					_guildCrest.renderer.enabled = false;
				}
			} else if (chatTab == ChatTab.Guild) {
				if (messageInfo.ownerGuildCrest != null && !String.IsNullOrEmpty(messageInfo.ownerGuild)) {
					_iconBackground.renderer.enabled = false;
					_guildCrest.renderer.enabled = true;
					_guildCrest.Setup(messageInfo.ownerGuildCrest);
					_guildCrest.SetGuildRole(messageInfo.ownerGuildRole);
				} else {
					_iconBackground.renderer.enabled = true;
					_guildCrest.renderer.enabled = false;
					_guildNameLabel.renderer.enabled = false;
				}
			}
			_ownerNameLabel.transform.localPosition = _ownerNameLabel.transform.localPosition + new Vector3(_guildIconXOffset, 0.0f, 0.0f);
			_guildNameLabel.transform.localPosition = _guildNameLabel.transform.localPosition + new Vector3(_guildIconXOffset, 0.0f, 0.0f);
			_nameDotIcon.renderer.enabled = false;
		} else {
			_nameDotIcon.renderer.enabled = true;
			_iconBackground.renderer.enabled = false;
			_guildCrest.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Broadcasts use the dot icon, hide both attachment cards and use half the header-to-message
	/// gap.
	/// </summary>
	public void InitSystemBroadcast(ChatContent.ContentMessage messageInfo, ChatTab chatTab) {
		_ownerNameLabel.Text = SetText(messageInfo.ownerName) ;

		Hierarchy.LocalPositionX(_ownerNameLabel.transform, _ownerNameLabel.transform.localPosition.x);

		_guildNameLabel.Text = string.Empty;

		SetupMessageIcon(false, messageInfo, chatTab);

		RefreshTime(messageInfo.messageTimestamp);

		_messageLabel.Text = SetText(messageInfo.message);

		_itemInfoContent.Hide();
		_playerInfoContent.Hide();

		// up is the owner label's top plus the top padding; down, the bottom minus half the gap,
		// becomes the message label's top.
		float up = _ownerNameLabel.transform.localPosition.y + _ownerNameLabel.UnclippedTopLeft.y + _offsetInitToHeader;
		float down = _ownerNameLabel.transform.localPosition.y + _ownerNameLabel.UnclippedBottomRight.y - _offsetHeaderToMessage * 0.5f;

		_headerArea.width = _messageLabel.maxWidth;
		_headerArea.height = Mathf.Abs(up - down);
		_headerArea.center = new Vector2(0.0f, Mathf.Lerp(up, down, 0.5f));

		_messageLabel.transform.localPosition = new Vector3(_messageLabel.transform.localPosition.x, down, _messageLabel.transform.localPosition.z);
		float bottomPos = down + _messageLabel.UnclippedBottomRight.y;

		_messageArea.width = _messageLabel.maxWidth;
		// The message area runs from the message top to _offsetMessageToDivider below the text.
		_messageArea.height = Mathf.Abs(down - (bottomPos - _offsetMessageToDivider));
		_messageArea.center = new Vector2(0.0f, Mathf.Lerp(down, bottomPos - _offsetMessageToDivider, 0.5f));

		bottomPos -= _offsetMessageToDivider;
		_dividerFrame.gameObject.transform.localPosition = new Vector3(_dividerFrame.gameObject.transform.localPosition.x, bottomPos, _dividerFrame.gameObject.transform.localPosition.z);

		_totalArea.width = _messageLabel.maxWidth;
		// The entry spans from up to the divider's lower edge; up 0.1, divider at -0.35 and height
		// 0.02 give height 0.47 and center -0.135.
		_totalArea.height = Mathf.Abs(up - (bottomPos - _dividerFrame.height));
		_totalArea.center = new Vector2(0.0f, Mathf.Lerp(up, bottomPos - _dividerFrame.height, 0.5f));

		// Broadcast name and text are forced to white.
		_ownerNameLabel.Color = Color.white;
		_messageLabel.Color = Color.white;
	}

	public void InitRegularMessage(ChatContent.ContentMessage messageInfo, ChatTab chatTab) {
		// Initialize Regular Message Content
		RankingTitles title = CachePVP.GetTitleForHonor(messageInfo.ownerHonor);

		_ownerNameLabel.Text = SetText(messageInfo.ownerName);

		// Preview entries are recognised only by the single-space owner name set in
		// InitPreviewContent.
		bool previewMessage = _ownerNameLabel.Text.Equals(" ");

		// The Guild tab shows the sender's rank title in the guild label; an Invalid title, or any
		// other tab, leaves it empty.
		if (chatTab == ChatTab.General) {
			LabelResize.SetTextAndResize(_guildNameLabel, SetText(messageInfo.ownerGuild));
		} else if (chatTab == ChatTab.Guild && title != RankingTitles.Invalid) {
			_guildNameLabel.Text = title.ToString();
		} else {
			_guildNameLabel.Text = string.Empty;
		}

		// Previews get the name dot instead of a crest.
		SetupMessageIcon(!previewMessage, messageInfo, chatTab);

		RefreshTime(messageInfo.messageTimestamp);
		// Message text is filtered before display; attachment strings are not.
		_messageLabel.Text = SetText(ProfanityFilter (messageInfo.message));
		
		ItemInfo = messageInfo.itemInfo;

		PlayerInfo = messageInfo.playerInfo;

		float up = _ownerNameLabel.transform.localPosition.y + _ownerNameLabel.UnclippedTopLeft.y + _offsetInitToHeader;
		float down = _ownerNameLabel.transform.localPosition.y + _ownerNameLabel.UnclippedBottomRight.y - _offsetHeaderToMessage;

		// Under a tab, down moves to the guild label's bottom minus a share of the gap: Guild uses
		// half or all of it, General 0.24 or 0.75, depending on whether the label has text; other
		// tabs keep the owner-label value.
		if (chatTab == ChatTab.Guild) {
			if (!String.IsNullOrEmpty(_guildNameLabel.Text)) {
				down = _guildNameLabel.transform.localPosition.y + _guildNameLabel.UnclippedBottomRight.y - _offsetHeaderToMessage * 0.5f;
			} else {
				down = _guildNameLabel.transform.localPosition.y + _guildNameLabel.UnclippedBottomRight.y - _offsetHeaderToMessage;
			}
		} else if (chatTab == ChatTab.General) {
			if (!String.IsNullOrEmpty(_guildNameLabel.Text)) {
				down = _guildNameLabel.transform.localPosition.y + _guildNameLabel.UnclippedBottomRight.y - _offsetHeaderToMessage * 0.24f;
			} else {
				down = _guildNameLabel.transform.localPosition.y + _guildNameLabel.UnclippedBottomRight.y - _offsetHeaderToMessage * 0.75f;
			}
		}

		// An empty owner name collapses the header to zero height.
		if (messageInfo.ownerName == string.Empty) {
			up = down;
		}
		
		_headerArea.width = _messageLabel.maxWidth;
		_headerArea.height = Mathf.Abs(up - down);
		_headerArea.center = new Vector2(0.0f, Mathf.Lerp(up, down, 0.5f));

		_messageLabel.transform.localPosition = new Vector3(_messageLabel.transform.localPosition.x, down, _messageLabel.transform.localPosition.z);

		float bottomPos = down + _messageLabel.UnclippedBottomRight.y;

		// Empty text adds no height, so attachments start right at the header's bottom.
		if (messageInfo.message.Length == 0) {
			bottomPos = down;
		}

		float messageToDividerHeight = !String.IsNullOrEmpty(ItemInfo) ? _offsetMesageToItemInfo : _offsetMessageToDivider;
		messageToDividerHeight = !String.IsNullOrEmpty(PlayerInfo) ? _offsetMesageToPlayerInfo : _offsetMessageToDivider;

		// The lower edge ends up _offsetMesageToPlayerInfo below the text when PlayerInfo is set,
		// otherwise _offsetMessageToDivider.
		_messageArea.width = _messageLabel.maxWidth;
		_messageArea.height = Mathf.Abs(down - (bottomPos - messageToDividerHeight));
		_messageArea.center = new Vector2(0.0f, Mathf.Lerp(down, bottomPos - messageToDividerHeight, 0.5f));

		bool extraSpace = false;
		
		// Init must run before reading ItemInfoArea, which it computes; bottomPos then drops by
		// the card's height and its gap to the divider.
		if (!String.IsNullOrEmpty(ItemInfo)) {
			bottomPos -= _offsetMesageToItemInfo;
			_itemInfoContent.transform.localPosition = new Vector3(_itemInfoContent.transform.localPosition.x, bottomPos, _itemInfoContent.transform.localPosition.z);
			_itemInfoContent.Init(ItemInfo);
			bottomPos -= _itemInfoContent.ItemInfoArea.height + _offsetItemInfoToDivider;
			extraSpace = true;
		} else {
			_itemInfoContent.Hide();
		}

		// When both attachments exist, the player card is stacked below the item card.
		if (!String.IsNullOrEmpty(PlayerInfo)) {
			bottomPos -= _offsetMesageToPlayerInfo;
			_playerInfoContent.transform.localPosition = new Vector3(_playerInfoContent.transform.localPosition.x, bottomPos, _playerInfoContent.transform.localPosition.z);
			_playerInfoContent.Init(PlayerInfo);
			bottomPos -= _playerInfoContent._areaContent.height + _offsetPlayerInfoToDivider;
			extraSpace = true;
		} else {
			_playerInfoContent.Hide();
		}

		// Without attachments the plain message-to-divider gap is used; with them their own
		// to-divider gaps were already subtracted. E.g. down -0.2 and text height 0.1 give
		// bottomPos -0.3, then -0.35 with a 0.05 gap.
		if (!extraSpace) {
			bottomPos -= _offsetMessageToDivider;
		}
		
		_dividerFrame.gameObject.transform.localPosition = new Vector3(_dividerFrame.gameObject.transform.localPosition.x, bottomPos, _dividerFrame.gameObject.transform.localPosition.z);

		_totalArea.width = _messageLabel.maxWidth;
		_totalArea.height = Mathf.Abs(up - (bottomPos - _dividerFrame.height));
		_totalArea.center = new Vector2(0.0f, Mathf.Lerp(up, bottomPos - _dividerFrame.height, 0.5f));
	}

	/// <summary>
	/// Matching uses a lowercased copy; each listed word found is replaced case-insensitively in
	/// the original text by a "*"-based string of the same length. With no table the text is
	/// returned unchanged.
	/// </summary>
	private string ProfanityFilter(string text) {
		string checkText = text.ToLower();
		if (TBTable.Info.ProfanityChat != null) {
			for (int i = 1; i < TBTable.Info.ProfanityChat.name.Length; ++i) {
				string cheatWord = TBTable.Info.ProfanityChat.name[i].ToLower();
				if (checkText.Contains(cheatWord.ToLower())) {
					text = StringUtil.Replace(text, cheatWord, StringUtil.RandomString(cheatWord.Length, "*"), StringComparison.OrdinalIgnoreCase);
				}
			}
		}

		return text;
	}

	/// <summary>
	/// Turns null into an empty string for labels.
	/// </summary>
	private string SetText(string text) {
		return String.IsNullOrEmpty(text) ? string.Empty : text;
	}

	public void RefreshTime(string timeStamp) {
		if (String.IsNullOrEmpty(timeStamp)) {
			_timestampLabel.Text = string.Empty;
			return;
		}

		// Seconds since the stored timestamp, measured against the corrected UTC clock that
		// ContentToString also stamps with.
		TimeSpan diff = TimeUtil.GetCorrectedUTCNow() - TimeUtil.ParseToDateTime(timeStamp);
		int durationSeconds = (int)diff.TotalSeconds;
		if (durationSeconds < _minSecondsToUseLabel) {
			_timestampLabel.Text = "Now";
		} else {
			string resultString = TimeUtil.SecondsToString(durationSeconds);
			// The formatted duration is cut after the first 'd', or failing that after the first
			// 'm', so a string like 3d 4h would become 3d.
			if (resultString.IndexOf("d") >= 0) {
				resultString = resultString.Substring(0, resultString.IndexOf("d") + 1);
			} else if (resultString.IndexOf("m") >= 0) {
				resultString = resultString.Substring(0, resultString.IndexOf("m") + 1);
			}
			_timestampLabel.Text = resultString;
		}
	}

	void OnDrawGizmos() {
	}
}
