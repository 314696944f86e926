/*
 * Keeps one chat panel alive across scene loads and drives it from button callbacks bound by
 * method name. The panel shows one tab at a time: switching reloads that tab's messages from the
 * ChatServerHandler, and later messages arrive through its events, filtered to the open tab and to
 * unmuted senders. An item or castle string waits in _itemInfo or _playerInfo until the next send
 * packs it with the typed text. Player questions run as coroutines that act on the clicked button
 * index. Init does nothing until SetChatAvailability(true) has been called.
 */
using System;
using System.Collections;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The chat window over every scene. Closed, it shows only its open button; HideFromInteraction also
/// hides that button while something else needs the whole screen. Messages come from the
/// ChatServerHandler on the same object; an item or castle can be attached to the next message.
/// </summary>
public class ChatManager : MonoBehaviour
{
	private static ChatManager _instance = null;

	public ChatServerHandler _serverHandler;
	public GameObject _chatWindow;
	public UIButton _openButton;
	public UIButton _closeButton;
	public UIButton _sendButton;
	public UIButton _generalTabButton;
	public UIButton _guildTabButton;
	public UITextField _inputField;
	public UIScrollList _messageList;
	public ChatContent _messagePrefab;
	public ChatContent _preview;

	public RarityColor[] _rarityColors;
	public RankingTitleColor[] _rankingTitleColors;

	public Action<string, Vector2> EventGoToWorldMap;

	/// <summary>
	/// The tab whose messages fill the list; incoming messages and send echoes for any other tab
	/// are dropped.
	/// </summary>
	private ChatTab _tab = ChatTab.General;
	private bool _available;
	private bool _initialized;
	/// <summary>
	/// Set by OnMessageNotSent and read by Send after the server call, so a refused message is not
	/// echoed into the list.
	/// </summary>
	private bool _notSent;
	/// <summary>
	/// Attachment strings for the next message; ShowWithItem and ShowWithPlayerInfo each clear the
	/// other, so at most one is set at a time.
	/// </summary>
	private string _itemInfo = string.Empty;
	private string _playerInfo = string.Empty;

	public static ChatManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(ChatManager)) as ChatManager;
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		if (_serverHandler == null)
		{
			_serverHandler = GetComponent<ChatServerHandler>();
		}
		// The buttons invoke these methods by name, so renaming any of them unbinds its button.
		SetButton(_openButton, "Show");
		SetButton(_closeButton, "OnClose");
		SetButton(_sendButton, "OnSend");
		SetButton(_generalTabButton, "OnGeneralTab");
		SetButton(_guildTabButton, "OnGuildTab");
		HideFromInteraction();
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	public void SetChatAvailability(bool available)
	{
		_available = available;
		if (!available)
		{
			HideFromInteraction();
		}
	}

	/// <summary>
	/// Joins the rooms once, when chat is available.
	/// </summary>
	public void Init()
	{
		if (_available && !_initialized)
		{
			// The flag keeps the handler events from being subscribed twice and its Init from
			// starting twice; a call made while chat is unavailable does nothing and can be
			// repeated later.
			_initialized = true;
			_serverHandler.EventNewMessages += OnNewMessages;
			_serverHandler.EventMessageNotSent += OnMessageNotSent;
			StartCoroutine(_serverHandler.Init());
		}
	}

	/// <summary>
	/// Closes the window; the open button comes back after delay seconds.
	/// </summary>
	public void Hide(float delay = 0f)
	{
		HideFromInteraction();
		if (_available)
		{
			StartCoroutine(ShowOpenButton(delay));
		}
	}

	public void HideFromInteraction()
	{
		// Also cancels a pending ShowOpenButton, an unanswered question wait and an unfinished
		// Send, since all of them run on this object.
		StopAllCoroutines();
		// The handler hears that the tab closed only if the window was open, pairing with the
		// OnChatTabShow call in ShowTab.
		if (_chatWindow.active)
		{
			_serverHandler.OnChatTabHide(_tab);
		}
		Hierarchy.EnsureGameObjectActivity(_chatWindow, false);
		Hierarchy.EnsureGameObjectActivity(_openButton, false);
	}

	public void ShowWithItem(Item item)
	{
		Attach(ItemContent.ItemToString(item), string.Empty);
	}

	public void ShowWithPlayerInfo(UpperTileInfoCastle info)
	{
		Attach(string.Empty, PlayerInfoContent.PlayerCastleToString(info));
	}

	/// <summary>
	/// Options for another player's message: visit the castle, mute the player, or (for a guild
	/// member, when the sender has no guild) invite them.
	/// </summary>
	public void OpenOptions(ChatPlayerQuestion question, string ownerName, string ownerId, IntVector2 castlePosition, bool ownerHasGuild)
	{
		// Recruiting is offered only when the sender has no guild and the player is in one with
		// privileges.
		bool recruit = !ownerHasGuild && CacheGuild.IsInGuild() && CacheGuild.HasPrivilegies();
		question.Show(ownerName, "Visit Castle", "Mute", recruit);
		StartCoroutine(WaitForAnswer(question, ownerId, castlePosition));
	}

	public void CheckPlayer(ChatPlayerQuestion question, string playerId, IntVector2 castlePosition)
	{
		question.Show("Visit this castle?", "Yes", "No", false);
		StartCoroutine(WaitForAnswer(question, playerId, castlePosition));
	}

	public Color GetColor(ItemRarity rarity)
	{
		RarityColor found = Array.Find(_rarityColors, entry => entry._rarity == rarity);
		return found != null ? found._color : ItemColorPalette.GetColor(rarity);
	}

	public Color GetColor(RankingTitles title)
	{
		RankingTitleColor found = Array.Find(_rankingTitleColors, entry => entry._ranking == title);
		return found != null ? found._color : Color.white;
	}

	private void Show()
	{
		if (!_available)
		{
			return;
		}
		// Cancels a pending ShowOpenButton so the button cannot reappear over the open window.
		StopAllCoroutines();
		Hierarchy.EnsureGameObjectActivity(_openButton, false);
		Hierarchy.EnsureGameObjectActivity(_chatWindow, true);
		Hierarchy.EnsureGameObjectActivity(_preview, !string.IsNullOrEmpty(_itemInfo) || !string.IsNullOrEmpty(_playerInfo));
		ShowTab(_tab);
	}

	private void Attach(string itemInfo, string playerInfo)
	{
		// The fields are set before Show so its preview check sees the new attachment; the preview
		// text is filled even when chat is unavailable and Show returned early.
		_itemInfo = itemInfo;
		_playerInfo = playerInfo;
		Show();
		_preview.InitPreviewContent(itemInfo, playerInfo, _tab);
	}

	private void ShowTab(ChatTab tab)
	{
		_serverHandler.OnChatTabHide(_tab);
		// _tab must change before the replay below, because OnNewMessages drops messages for any
		// other tab.
		_tab = tab;
		_messageList.ClearList(true);
		OnNewMessages(_serverHandler.GetTabMessages(tab), tab);
		_serverHandler.OnChatTabShow(tab);
	}

	private void OnNewMessages(CacheChat.Messages messages, ChatTab tab)
	{
		// Also serves the replay in ShowTab; a message arriving while the window is closed is not
		// added here and shows later only if GetTabMessages returns it when the tab is next shown.
		if (tab != _tab || messages == null || !messages.HasMessages() || !_chatWindow.active)
		{
			return;
		}
		foreach (CacheChat.Message message in messages.messages)
		{
			if (message == null || CacheChat.Cacheroom[tab].IsRemotePlayerMuted(message.sender))
			{
				continue;
			}
			AddRow(message.message, message.senderData, tab);
		}
	}

	private void AddRow(string message, string senderData, ChatTab tab)
	{
		ChatContent content = Instantiate(_messagePrefab) as ChatContent;
		content.Init(message, senderData, tab);
		_messageList.AddItem(content.gameObject);
	}

	/// <summary>
	/// A refused send is told in the tab as a system line: the flood wait, or that the message did not go.
	/// </summary>
	private void OnMessageNotSent(ChatServerHandler.ErrorType error, ChatTab tab)
	{
		// Set before the tab check so Send skips its echo even when the refusal is not displayed.
		_notSent = true;
		if (tab != _tab || !_chatWindow.active)
		{
			return;
		}
		ChatContent.ContentMessage info = new ChatContent.ContentMessage();
		bool flood = error == ChatServerHandler.ErrorType.Flood;
		info.ownerName = flood ? ChatServerHandler.GetFloodMessageHeader : string.Empty;
		info.message = flood ? "Please wait " + TBTable.Info.Constants.chatMinTimeBetweenMessages + " seconds before sending a new message." : "Your message was not sent.";
		AddRow(JsonWriter.Serialize(info), ChatServerHandler.GetSystemBroadcastHeader, tab);
	}

	/// <summary>
	/// The player's own message is shown once sent: the polls leave out the player's own messages.
	/// </summary>
	private IEnumerator Send(string message, ChatTab tab)
	{
		_notSent = false;
		yield return StartCoroutine(_serverHandler.SendChatMessage(message, tab));
		// The echo has empty sender data and is dropped if the tab changed or the window closed
		// during the call.
		if (!_notSent && tab == _tab && _chatWindow.active)
		{
			AddRow(message, string.Empty, tab);
		}
	}

	private IEnumerator ShowOpenButton(float delay)
	{
		yield return new WaitForSeconds(delay);
		Hierarchy.EnsureGameObjectActivity(_openButton, true);
	}

	private IEnumerator WaitForAnswer(ChatPlayerQuestion question, string playerId, IntVector2 castlePosition)
	{
		while (question.IsActive && question.ButtonClicked < 0)
		{
			yield return null;
		}
		int answer = question.ButtonClicked;
		question.Hide();
		// Button 1 visits the castle and closes chat, 0 mutes the player in the room of the tab
		// open at answer time, 2 sends a guild invite; CheckPlayer's question goes through the
		// same mapping.
		if (answer == 1)
		{
			if (EventGoToWorldMap != null)
			{
				EventGoToWorldMap(playerId, castlePosition.ToVector2());
			}
			HideFromInteraction();
		}
		else if (answer == 0)
		{
			CacheChat.Cacheroom[_tab].MuteRemotePlayer(playerId);
		}
		else if (answer == 2)
		{
			GuildManager.Instance.InviteToGuild(playerId);
		}
	}

	private void OnSend()
	{
		string text = _inputField.Text;
		if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(_itemInfo) && string.IsNullOrEmpty(_playerInfo))
		{
			return;
		}
		// Text and any attachment go out as one packed string; the input and attachments are
		// cleared at once, not after the server answers, so a refused message is not restored.
		StartCoroutine(Send(ChatContent.ContentToString(text, _itemInfo, _playerInfo), _tab));
		_inputField.Text = string.Empty;
		_itemInfo = string.Empty;
		_playerInfo = string.Empty;
		Hierarchy.EnsureGameObjectActivity(_preview, false);
	}

	private void OnClose()
	{
		Hide();
	}

	private void OnGeneralTab()
	{
		ShowTab(ChatTab.General);
	}

	private void OnGuildTab()
	{
		if (CacheGuild.IsInGuild())
		{
			ShowTab(ChatTab.Guild);
		}
	}

	private void SetButton(UIButton button, string method)
	{
		if (button != null)
		{
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = method;
		}
	}
}
