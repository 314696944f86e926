/*
 * Sends a chat message to a General room whose id the server no longer has. The request fails and
 * the room loses its connection, but the cache stays in sync.
 */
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
	public void MessageToAnExpiredRoomResetsItWithoutDesync()
	{
		_room.RoomId = "closed-room";

		Assert.False(Harness.Run(new SendChatMessageRequest("anyone?", ChatTab.General), ChatRequestQueue.Instance));
		Assert.False(_room.IsConnected());
		Assert.False(CentralCache.IsDesynchronized());
	}
}
