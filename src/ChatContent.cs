/*
 * Builds and displays one chat entry. ContentToString packs the local player's name, id, honor,
 * guild data, castle position, a server timestamp and optional item and player attachments into a
 * JSON ContentMessage. Init reads such JSON back and picks the system-broadcast layout or the
 * regular layout in RegularMessageContent. It then sizes the list item and box collider to the
 * laid-out area and sets up the mute/options button. ProcessInput dismisses an open question popup
 * and forwards taps on the attached player card to ChatManager.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class ChatContent : MonoBehaviour {
	public RegularMessageContent _messageContent;
	public ChatPlayerQuestion _chatQuestion;
	public UIButton _muteButton;
	/// <summary>
	/// Owner name, id and castle position are cached by Init so OptionsClicked can pass them on
	/// without re-reading the message.
	/// </summary>
	private string _ownerName;
	private string _ownerId;
	private IntVector2 _ownerPos;
	private ContentMessage _message;

	/// <summary>
	/// JSON payload shape shared by ContentToString and Init; the constructor fills strings with
	/// empty values and the role with Invalid, so a locally built message without a guild or
	/// attachments serializes those fields as empty.
	/// </summary>
	public class ContentMessage {
		public string ownerName;
		public string ownerId;
		public int ownerHonor;
		public string ownerGuild;
		public GuildMemberRole ownerGuildRole;
		public CrestDescription ownerGuildCrest;
		public IntVector2 ownerCastlePos;
		public string messageTimestamp;
		public string message;
		public string itemInfo;
		public string playerInfo;

		public ContentMessage() {
			ownerName = string.Empty;
			ownerId = string.Empty;
			ownerHonor = 0;
			ownerGuild = string.Empty;
			ownerGuildRole = GuildMemberRole.Invalid;
			ownerGuildCrest = null;
			messageTimestamp = string.Empty;
			message = string.Empty;
			itemInfo = string.Empty;
			playerInfo = string.Empty;
		}
	}

	public static string ContentToString(string text, string itemInfo = "", string playerInfo = "") {
		ContentMessage msg = new ContentMessage();
		msg.ownerName = CacheTeamInfo.GetPlayerName();
		msg.ownerId = PlayerId.CoreUserId;
		msg.ownerHonor = CachePVP.GetPlayerHonor();
		if (CacheGuild.IsInGuild()) {
			msg.ownerGuild = CacheGuild.PlayerGuild.guildName;
			msg.ownerGuildCrest = CacheGuild.PlayerGuild.crest;
			msg.ownerGuildRole = CacheGuild.PlayerRoleInGuild;
		} else {
			msg.ownerGuild = string.Empty;
			msg.ownerGuildCrest = null;
			msg.ownerGuildRole = GuildMemberRole.Invalid;
		}
		msg.ownerCastlePos = CacheMap.GetPlayerCastleXY();
		
		msg.message = text;
		// Stored as a server-format string of corrected UTC time;
		// RegularMessageContent.RefreshTime parses it back to show the message's age.
		msg.messageTimestamp = TimeUtil.DateTimeServerString(TimeUtil.GetCorrectedUTCNow());
		msg.itemInfo = itemInfo;
		msg.playerInfo = playerInfo;

		return JsonWriter.Serialize(msg);
	}

	void OnEnable() {
		// The button is usable only for messages from someone else: a null or empty owner id,
		// which system broadcasts leave unset on a fresh component, hides it, as does the player's
		// own id.
		bool showMuteButton = _ownerId != PlayerId.CoreUserId && !string.IsNullOrEmpty(_ownerId);
		_muteButton.collider.enabled = showMuteButton;

		// Hiding the collider alone would leave the button drawn, so every child renderer follows
		// the same flag.
		MeshRenderer[] renderers = _muteButton.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in renderers) {
			renderer.enabled = showMuteButton;
		}
	}

	public void Init(string content, string senderData, ChatTab chatTab) {
		ContentMessage info = JsonReader.Deserialize<ContentMessage>(content);
		// A sender counts as a system broadcast only when its data exactly equals the chat
		// server's broadcast header.
		bool isSystemBroadcast = !String.IsNullOrEmpty(senderData) && senderData == ChatServerHandler.GetSystemBroadcastHeader;
		Init (info, isSystemBroadcast, chatTab);
	}

	public void InitPreviewContent(string itemInfo, string playerInfo, ChatTab chatTab) {
		ContentMessage info = new ContentMessage();
		// The single-space owner name is what InitRegularMessage checks to treat the entry as a
		// preview and skip the guild icon; an honor of -1 is passed to the title lookup.
		info.ownerName = " ";
		info.ownerHonor = -1;
		info.itemInfo = itemInfo;
		info.playerInfo = playerInfo;

		// This adds to the stored offset rather than setting it, so repeated calls on one instance
		// keep moving the header down.
		_messageContent._offsetInitToHeader += _messageContent._previewOffset;

		_messageContent.InitRegularMessage(info, chatTab);
	}

	public void Init(ContentMessage messageInfo, bool isSystemBroadcast, ChatTab chatTab) {
		_message = messageInfo;
		_ownerName = messageInfo.ownerName;

		// Broadcasts skip the owner id, castle position and mute-button wiring, so OptionsClicked
		// is never bound for them here.
		if (isSystemBroadcast) {
			_messageContent.InitSystemBroadcast(messageInfo, chatTab);
		} else {
			_ownerId = messageInfo.ownerId;
			_ownerPos = messageInfo.ownerCastlePos;
			// UIButton calls the method by its name string, so renaming OptionsClicked would
			// silently break the button.
			_muteButton.scriptWithMethodToInvoke = this;
			_muteButton.methodToInvoke = "OptionsClicked";

			_messageContent.InitRegularMessage(messageInfo, chatTab);
		}
		// Resizing must follow layout because TotalArea is computed by the Init call above;
		// OnEnable is called directly so mute visibility updates even when the component is
		// already enabled.
		ResizeListCollider();
		OnEnable();
	}

	/// <summary>
	/// Needs a prior Init, since _message is set only there.
	/// </summary>
	public void RefreshTime() {
		_messageContent.RefreshTime(_message.messageTimestamp);
	}

	void ResizeListCollider() {
		float height = _messageContent.TotalArea.height;
		float width = _messageContent.TotalArea.width;

		// List item size and offset and the box collider are all copied from the content's
		// TotalArea, so taps and list spacing match the drawn entry; the question popup is then
		// placed half a divider height above the area's center.
		gameObject.GetComponent<UIListItem>().SetSize(width, height);
		gameObject.GetComponent<UIListItem>().SetOffset(new Vector3(0.0f, _messageContent.TotalArea.center.y, 0.0f));
		
		(collider as BoxCollider).size = new Vector3 (width, height, 0.0f);
		(collider as BoxCollider).center = new Vector3 (0.0f, _messageContent.TotalArea.center.y, 0.1f);

		_chatQuestion.transform.localPosition = new Vector3(_chatQuestion.transform.localPosition.x,
		                                                       _messageContent.TotalArea.center.y + _messageContent._dividerFrame.height * 0.5f , 
		                                                       _chatQuestion.transform.localPosition.z);
	}

	/// <summary>
	/// The last argument tells the options menu whether the sender belonged to a guild when the
	/// message was written.
	/// </summary>
	void OptionsClicked() {
		ChatManager.Instance.OpenOptions(_chatQuestion, _ownerName, _ownerId, _ownerPos, !String.IsNullOrEmpty(_message.ownerGuild));
	}

	public void ProcessInput(POINTER_INFO info) {
		if (_chatQuestion.IsActive && _chatQuestion._inOutAnimation.InPlayed) {
			_chatQuestion.Hide();
		}

		// The ray origin's x and y serve as a world-space point, the same space PlayerInfoArea is
		// expressed in.
		Vector2 point = new Vector2(info.ray.origin.x, info.ray.origin.y);
		if (_messageContent.PlayerInfoArea.Contains(point)) {
			ChatManager.Instance.CheckPlayer(_chatQuestion, _messageContent._playerInfoContent.Id, _messageContent._playerInfoContent.CastlePosition);
		}

	}
}
