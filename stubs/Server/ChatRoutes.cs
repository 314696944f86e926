// Stand-in for the game's chat server: the rooms at GameInfo.ChatServerUrl that the chat request classes join, poll,
// post to and keep alive (one public room per language, one private room per guild, opened by the guild's chat token).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public static class ChatRoutes
	{
		public static void Register(GameServer server)
		{
			GameState s = server.State;
			System.Func<string, List<JObject>> room = id =>
			{
				List<JObject> messages;
				if (!s.Rooms.TryGetValue(id ?? "", out messages))
					throw new ApiError(642);
				return messages;
			};
			System.Func<Req, List<JObject>> guildRoom = r =>
			{
				if (!s.Guilds.Values.Any(g => (string)g["chatRoomId"] == r["roomId"] && (string)g["chatToken"] == r["chatToken"]))
					throw new ApiError(642);
				if (!s.Rooms.ContainsKey(r["roomId"]))
					s.Rooms[r["roomId"]] = new List<JObject>();
				return s.Rooms[r["roomId"]];
			};
			System.Func<List<JObject>, Req, object> read = (messages, r) =>
			{
				int last = messages.FindIndex(m => (string)m["_id"] == r["lastMessageId"]);
				int count = (int)s.Table["Constants"]["chatInitialMessagesQuantity"];
				IEnumerable<JObject> news = last >= 0 ? messages.Skip(last + 1) : messages.Skip(System.Math.Max(0, messages.Count - count));
				return new JObject { { "messages", new JArray(news) }, { "pollingTime", s.Settings["chatPollingTime"] } };
			};
			System.Func<List<JObject>, Req, object> send = (messages, r) =>
			{
				if (s.ById(r["playerId"]) == null)
					throw new ApiError(643);
				JObject message = new JObject { { "_id", s.NewId() }, { "sender", r["playerId"] }, { "senderData", null }, { "message", r["message"] } };
				messages.Add(message);
				int limit = (int)s.Table["Constants"]["chatMessagesLimit"];
				if (messages.Count > limit)
					messages.RemoveRange(0, messages.Count - limit);
				return new JObject { { "messageId", message["_id"] } };
			};

			server.On("chat", "POST /rooms/join", r =>
			{
				if (s.ById((string)r.Body["player"]["id"]) == null)
					throw new ApiError(643);
				string id = "public-" + ((string)r.Body["player"]["language"] ?? "English");
				if (!s.Rooms.ContainsKey(id))
					s.Rooms[id] = new List<JObject>();
				return new JObject { { "roomId", id } };
			});
			server.On("chat", "POST /rooms/get-messages", r => read(room(r["roomId"]), r));
			server.On("chat", "POST /rooms/send-message", r => send(room(r["roomId"]), r));
			server.On("chat", "POST /rooms/private/get-messages", r => read(guildRoom(r), r));
			server.On("chat", "POST /rooms/private/send-message", r => send(guildRoom(r), r));
			server.On("chat", "POST /rooms/keepmealive", r => { room(r["roomId"]); return new JObject(); });
		}
	}
}
