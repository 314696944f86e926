// The social jobs through the game's own classes against the server stand-in: the chat window's rows, the guild
// vault's gifts, Facebook friends and their invitation prize. A second player acts on the same server's routes.
using System;
using System.Linq;
using System.Net;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using StubServer;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts on a reset harness with a
	/// freshly logged-in player.
	/// </summary>
	public SocialTests()
	{
		Harness.Reset();
		Harness.Login();
		// The guild the player of a test before left in the game's cache is not this new player's.
		CacheGuildInternal.PlayerGuild = null;
	}

	/// <summary>A second player's call on the server's route, as the game's request would make it.</summary>
	private static JToken Post(string route, JObject body)
	{
		using (WebClient web = new WebClient())
			return JToken.Parse(web.UploadString(Harness.Server.ServerUrl + route, body.ToString()));
	}

	/// <summary>
	/// Each RegularMessageContent row under the message list is read in hierarchy order as owner
	/// and message joined by ": ". The seeded row with owner "Two" and message "hello" reads "Two:
	/// hello".
	/// </summary>
	private static string[] Rows(ChatManager chat)
	{
		return chat._messageList.GetComponentsInChildren<RegularMessageContent>().Select(row => row._ownerNameLabel.Text + ": " + row._messageLabel.Text).ToArray();
	}

	[Fact]
	public void ChatRowsShowOthersUntilMutedAndTheOwnOnceSent()
	{
		// The rooms are the other tests' too: this one starts them empty and leaves them so.
		foreach (System.Collections.Generic.List<JObject> messages in Harness.Server.State.Rooms.Values) messages.Clear();
		// Availability is switched on before Init, and the test waits until the General room
		// reports connected before seeding anything into it.
		ChatManager chat = ChatManager.Instance;
		chat.SetChatAvailability(true);
		chat.Init();
		CacheChat.CacheRoom room = CacheChat.Cacheroom[ChatTab.General];
		Assert.True(Harness.Until(room.IsConnected));
		// The finally clears this room even when an assertion throws, so later tests find it
		// empty.
		try { ShowsAndMutes(chat, room); }
		finally { Harness.Server.State.Rooms[room.RoomId].Clear(); }
	}

	private static void ShowsAndMutes(ChatManager chat, CacheChat.CacheRoom room)
	{
		// The chat content is serialized with JsonFx into the entry's "message" field. The entry's
		// sender "p2" is the id that the mute later targets.
		ChatContent.ContentMessage hello = new ChatContent.ContentMessage { ownerName = "Two", ownerId = "p2", message = "hello", messageTimestamp = TimeUtil.DateTimeServerString(DateTime.UtcNow) };
		Harness.Server.State.Rooms[room.RoomId].Add(new JObject { { "_id", "p2-1" }, { "sender", "p2" }, { "senderData", null }, { "message", JsonWriter.Serialize(hello) } });

		chat._openButton.SimulatePress();
		Assert.True(Harness.Until(() => Rows(chat).Contains("Two: hello")));
		// Single throws unless exactly one chat row exists, which is the seeded one at this point.
		ChatContent row = chat._messageList.GetComponentsInChildren<ChatContent>().Single();
		row._muteButton.SimulatePress();
		// Muting asks for confirmation. The question's no button is the one labelled "Mute", and
		// pressing it confirms.
		Assert.True(Harness.Until(() => row._chatQuestion._noButton.gameObject.activeInHierarchy));
		Assert.Equal("Mute", row._chatQuestion._noButton.Text);
		row._chatQuestion._noButton.SimulatePress();
		Assert.True(Harness.Until(() => room.IsRemotePlayerMuted("p2")));
		// Closing and reopening the window rebuilds the rows, which is where the muted sender's
		// row must stay out.
		chat._closeButton.SimulatePress();
		Assert.True(Harness.Until(() => chat._openButton.gameObject.activeInHierarchy));
		chat._openButton.SimulatePress();
		chat._inputField.Text = "mine";
		chat._sendButton.SimulatePress();
		string me = CacheTeamInfo.GetPlayerName() + ": mine";
		Assert.True(Harness.Until(() => Rows(chat).Contains(me)));
		// The own message is the server's, sent once, and not echoed back into the rows.
		Assert.Contains(Harness.Server.State.Rooms[room.RoomId], m => (string)m["sender"] == PlayerId.CoreUserId);
		// An exact match shows both rules at once: the muted "Two: hello" is gone, and the own
		// message appears once.
		Assert.Equal(new[] { me }, Rows(chat));
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void AGuildmatesPurchaseGivesAVaultGiftThatIsClaimedOnceIntoTheBazaar()
	{
		// A new Guid's first eight hex digits give each run its own guild name, for example
		// "V3f2a9c1b".
		Coroutine<CreateGuildRequest.FailureReason> create = GuildManager.Instance.CreateGuild("V" + Guid.NewGuid().ToString("N").Substring(0, 8), GuildStatus.Open, new CrestDescription());
		Assert.True(Harness.Finish(create.coroutine));
		// The buyer exists only in the server's state and acts through the routes, as a second
		// device would.
		Player buyer = Harness.Server.State.Create("buyer");
		Post("/guilds/enter", new JObject { { "token", buyer.Token }, { "guildId", CacheGuild.PlayerGuild.id } });
		Post("/inapps/simulate", new JObject { { "token", buyer.Token }, { "inapp", "Inapp1" } });

		// Once the guild's own polls are answered, the refresh brings the gift.
		Assert.True(Harness.Until(RequestQueue.Instance.IsEmpty));
		Assert.True(Harness.Finish(GuildManager.Instance.GetDetailsPlayerGuildForced(true).coroutine));
		// Single asserts that the one purchase produced exactly one gift.
		GuildVaultGiftDescription gift = CacheGuild.VaultGifts.Single();
		Assert.Equal((string)buyer.Login["username"], gift.signedBy);
		Assert.Equal(GuildVaultGiftReason.Inapp1, gift.giftFromPurchase);
		// The expected level is looked up from the guild's current vault credits, so it follows
		// whatever the purchase added.
		Assert.Equal(TBTable.Info.Guild.GetGuildVaultLevel(CacheGuild.PlayerGuild.vaultCredits), gift.vaultLevel);
		Assert.True(gift.RestingTime > 0);

		Coroutine<ClaimGuildVaultGiftRequest.FailureReason> claim = GuildManager.Instance.ClaimGuildVaultReward(gift._id);
		Assert.True(Harness.Finish(claim.coroutine));
		Assert.Equal(ClaimGuildVaultGiftRequest.FailureReason.NoFailure, claim.Value);
		// After the claim, the reloaded bazaar must hold exactly one vault gift chest.
		Assert.True(Harness.Run(new LoadBazaarRequest()));
		Assert.Single(CacheBazaar.GetChestsFromType(BazaarAsset.GuildVaultGiftChest));
		// A second claim (another device's list) is refused as already collected, not as a broken request.
		claim = GuildManager.Instance.ClaimGuildVaultReward(gift._id);
		Assert.True(Harness.Finish(claim.coroutine));
		Assert.Equal(ClaimGuildVaultGiftRequest.FailureReason.RewardAlreadyCollected, claim.Value);
		// The server-side player still holds a single chest, so the refused claim added nothing.
		Assert.Single(Harness.Me.Server["chests"]);
		Assert.False(CentralCache.IsDesynchronized());
	}

	[Fact]
	public void FacebookLoginLinksFriendsWhoPlayShowAnInvitationGoesAndItsPrizeIsCollected()
	{
		// A fresh signed-in id each run, with two friends given as id:name pairs. Only fb-alice
		// gets a player here, so fb-bob stays invitable.
		Environment.SetEnvironmentVariable("GAME_SIGNIN_PLAYER_ID", "fb-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_SIGNIN_PLAYER_FRIENDS", "fb-alice:Alice,fb-bob:Bob");
		try
		{
			Player alice = Harness.Server.State.Create("alice");
			alice.Login["facebookId"] = "fb-alice";
			FBManager facebook = FBManager.Instance;
			// "none" marks that the callback has not run yet, because a null error is the success
			// the test expects.
			string linked = "none";
			facebook.EventGetFacebookInfo = error => linked = error;
			facebook.Login();
			Assert.True(Harness.Until(() => linked != "none"));
			Assert.Null(linked);
			Assert.Equal(Environment.GetEnvironmentVariable("GAME_SIGNIN_PLAYER_ID"), (string)Harness.Me.Login["facebookId"]);

			Assert.True(Harness.Finish(facebook.LoadFacebookFriends()));
			// Friends who play are listed by their server username, not by their Facebook name.
			Assert.Equal(new[] { (string)alice.Login["username"] }, CacheInvitationRewards.FriendsInfo.Select(f => f.Name));
			Assert.Equal(new[] { "fb-bob" }, facebook.InvitableFriends.Select(f => f.id));
			string closed = "open";
			facebook.EventCloseDialog = error => closed = error;
			facebook.InviteFriends(facebook.InvitableFriends.Select(f => f.id).ToList(), "Join me");
			Assert.True(Harness.Until(() => closed != "open"));
			Assert.Null(closed);

			// The balance is taken before collecting, so the prize shows up as exactly 10 gold
			// both in the cache and on the server.
			int gold = CacheTeamInfo.GetBankBalance(Currency.Gold);
			Assert.True(CacheInvitationRewards.IsRewardAvailable);
			Assert.True(Harness.Run(new CollectPrizeRequest()));
			Assert.Equal(gold + 10, CacheTeamInfo.GetBankBalance(Currency.Gold));
			Assert.Equal(gold + 10, (int)Harness.Me.Data["bankBalances"]["gold"]);
			Assert.False(CacheInvitationRewards.IsRewardAvailable);
			// A second collect must fail once the prize is taken.
			Assert.False(Harness.Run(new CollectPrizeRequest()));
		}
		finally
		{
			// The variables are cleared so that later tests do not sign in as this Facebook
			// player.
			Environment.SetEnvironmentVariable("GAME_SIGNIN_PLAYER_ID", null);
			Environment.SetEnvironmentVariable("GAME_SIGNIN_PLAYER_FRIENDS", null);
		}
	}
}
