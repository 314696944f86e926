using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class ChatTests
{
	private readonly CacheChat.CacheRoom _room;

	public ChatTests()
	{
		Harness.Reset();
		Harness.Login();
		_room = CacheChat.Cacheroom[ChatTab.General];
	}

	[Fact]
	public void JoinedRoomCarriesOtherPlayersMessagesButNotOwnEchoes()
	{
		Assert.True(Harness.Run(new JoinChatRequest(ChatTab.General), ChatRequestQueue.Instance));
		Assert.True(_room.IsConnected());
		Assert.True(Harness.Run(new SendChatMessageRequest("hello all", ChatTab.General), ChatRequestQueue.Instance));
		Harness.Server.State.Rooms[_room.RoomId].Add(new JObject { { "_id", "other-1" }, { "sender", "someone" }, { "senderData", null }, { "message", "hi back" } });

		GetChatMessagesRequest poll = new GetChatMessagesRequest(ChatTab.General);
		Assert.True(Harness.Run(poll, ChatRequestQueue.Instance));
		Assert.Equal(new[] { "hi back" }, poll.Messages.messages.Select(m => m.message));
		Assert.Equal("other-1", _room.LastMessageId);
		Assert.Contains(Harness.Server.State.Rooms[_room.RoomId], m => (string)m["message"] == "hello all" && (string)m["sender"] == PlayerId.CoreUserId);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void MessageToAnExpiredRoomResetsItWithoutDesync()
	{
		_room.RoomId = "closed-room";

		Assert.False(Harness.Run(new SendChatMessageRequest("anyone?", ChatTab.General), ChatRequestQueue.Instance));
		Assert.False(_room.IsConnected());
		Assert.False(CentralCache.IsDesynchronized());
	}
}
