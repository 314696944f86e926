/*
 * Caches chat state per tab, where each CacheRoom keeps the token, room id, received messages, the
 * ids of the player's own recent messages and the muted players. The static constructor creates
 * rooms for the General and Guild tabs. Reset clears every room and the cached signature. Messages
 * build up by appending each received batch.
 */
using System.Collections.Generic;

public static class CacheChat
{
	public class Messages
	{
		public Message[] messages;
		public float pollingTime;
		
		public Messages()
		{

		}

		/// <summary>
		/// Returns an empty string when there are no messages or the last slot is null.
		/// </summary>
		public string GetLastMessageId()
		{
			if (HasMessages())
			{
				int lastMessageIndex = (messages.Length - 1);
				if (messages[lastMessageIndex] != null)
				{
					return messages[lastMessageIndex]._id;
				}
			}
			return string.Empty;
		}

		public bool HasMessages()
		{
			return (messages != null && messages.Length >= 1);
		}

		/// <summary>
		/// Appends the batch after the existing messages without removing duplicate ids.
		/// </summary>
		public void AddMessages(Messages msg)
		{
			if (msg == null)
				return;
			List<Message> temp = new List<Message>();
			if (messages != null)
			{
				temp.AddRange(messages);
			}
			if (msg.messages != null)
			{
				temp.AddRange(msg.messages);
			}
			messages = temp.ToArray();
		}

	}

	public class Message
	{
		public string _id;
		public string sender;
		public string senderData;
		public string message;

		public Message() 
		{

		}
	}

	public class CacheRoom 
	{
		string _chatToken;
		string _roomId;
		string _lastMessageId;
		bool _serverUnavailable;
		/// <summary>
		/// Reset restores this 2-second default as well.
		/// </summary>
		float _messagePollingTime = 2f;

		List<string> _playerLastMessagesId = new List<string>();
		List<string> _mutedRemotePlayers = new List<string>();

		Messages _messages = new Messages();

		public CacheRoom()
		{

		}

		public string ChatToken
		{
			get
			{
				return _chatToken;
			}
			set
			{
				_chatToken = value;
			}
		}

		public string RoomId
		{
			get
			{
				return _roomId;
			}
			set
			{
				_roomId = value;
			}
		}

		public string LastMessageId
		{
			get
			{
				return _lastMessageId;
			}
			set
			{
				_lastMessageId = value;
			}
		}

		public float MessagePollingTime
		{
			get
			{
				return _messagePollingTime;
			}
			set
			{
				_messagePollingTime = value;
			}
		}

		public Messages Messages
		{
			get
			{
				return _messages;
			}
		}

		public bool ServerUnavailable
		{
			get
			{
				return _serverUnavailable;
			}
			set
			{
				_serverUnavailable = value;
			}
		}

		/// <summary>
		/// A room counts as connected whenever it has a non-empty room id.
		/// </summary>
		public bool IsConnected()
		{
			return !string.IsNullOrEmpty(RoomId);
		}

		public void Reset()
		{
			_serverUnavailable = false;
			_messagePollingTime = 2f;
			_chatToken = string.Empty;
			_roomId = string.Empty;
			_lastMessageId = string.Empty;

			_mutedRemotePlayers.Clear();
			_playerLastMessagesId.Clear();
			_messages = new Messages();
		}

		/// <summary>
		/// Drops the oldest id once the count exceeds the table limit. With a limit of 10, a list
		/// holding 11 ids loses one before the next add, so it never holds more than 11.
		/// </summary>
		public void AddPlayerLastMessage(string messageId)
		{
			if (_playerLastMessagesId.Count > TBTable.Info.Constants.chatMessagesLimit && _playerLastMessagesId.Count > 1)
			{
				_playerLastMessagesId.RemoveAt(0);
			}
			_playerLastMessagesId.Add(messageId);
		}

		public bool IsPlayerOwnMessage(string messageId)
		{
			return _playerLastMessagesId.Contains(messageId);
		}

		public bool IsRemotePlayerMuted(string playerId)
		{
			return _mutedRemotePlayers.Contains(playerId);
		}

		public void MuteRemotePlayer(string playerId)
		{
			if (!_mutedRemotePlayers.Contains(playerId))
			{
				_mutedRemotePlayers.Add(playerId);
			}
		}

		public void UnmuteRemotePlayer(string playerId)
		{
			if (_mutedRemotePlayers.Contains(playerId))
			{
				_mutedRemotePlayers.Remove(playerId);
			}
		}

		public void UpdateMessageCache(Messages messages)
		{
			_messages.AddMessages(messages);
		}
	}
	
	public static Dictionary<ChatTab, CacheRoom> Cacheroom { get { return _cacheRoom; } }
	
	public static Dictionary<ChatTab, CacheRoom> _cacheRoom;
	
	static string _signature;
	public static string Signature
	{
		get
		{
			// Computed on first use and cleared by Reset, so after a reset it is rebuilt from the
			// current user id.
			if (string.IsNullOrEmpty(_signature))
			{
				_signature = Identifiers.GetSignature(PlayerId.CoreUserId, GameInfo.ChatSecret);
			}
			return _signature;
		}
	}

	static CacheChat()
	{
		_cacheRoom = new Dictionary<ChatTab, CacheRoom>();
		CreateRoomCache(ChatTab.General);
		CreateRoomCache(ChatTab.Guild);
	}
	
	/// <summary>
	/// Throws ArgumentException if the tab already has a room, because Dictionary.Add rejects
	/// duplicate keys; the static constructor already creates General and Guild.
	/// </summary>
	public static void CreateRoomCache(ChatTab chatTab)
	{
		_cacheRoom.Add(chatTab, new CacheRoom());
	}

	public static void Reset()
	{
		_signature = string.Empty;
		// Resetting each room in place keeps the same CacheRoom objects, so references held
		// elsewhere still point at the live rooms.
		foreach (KeyValuePair<ChatTab, CacheRoom> entry in _cacheRoom)
		{
			entry.Value.Reset();
		}
	}
}
