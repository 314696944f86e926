using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class GuildTests
{
	public GuildTests() { Harness.Reset(); Harness.Login(); }

	private static CreateGuildRequest.FailureReason Create(string name)
	{
		Coroutine<CreateGuildRequest.FailureReason> create = GuildManager.Instance.CreateGuild(name, GuildStatus.Open, new CrestDescription());
		Assert.True(Harness.Finish(create.coroutine));
		return create.Value;
	}

	/// <summary>
	/// The name is "G" plus the first 12 hex digits of a new GUID, 13 characters in all, so tests
	/// sharing the one server of the run do not collide on guild names.
	/// </summary>
	private static string NewName() { return "G" + Guid.NewGuid().ToString("N").Substring(0, 12); }

	[Fact]
	public void CreatedGuildIsPaidAndLoadedWithThePlayerAsLeader()
	{
		string name = NewName();
		int silver = CacheTeamInfo.GetBankBalance(Currency.Silver);

		Assert.Equal(CreateGuildRequest.FailureReason.NoFailure, Create(name));
		Assert.Equal(name, CacheGuildInternal.PlayerGuild.guildName);
		Assert.Equal(GuildMemberRole.Leader, CacheGuildInternal.PlayerRoleInGuild);
		Assert.Equal(silver - 100, CacheTeamInfo.GetBankBalance(Currency.Silver));
		Assert.Equal(silver - 100, (int)Harness.Me.Data["bankBalances"]["silver"]);
		Assert.Equal(CacheGuildInternal.PlayerGuild.id, (string)Harness.Me.Data["guild"]["_id"]);
		Assert.Empty(Harness.Exceptions);
	}

	[Fact]
	public void SecondPlayerEntersAnOpenGuildAndCannotTakeItsName()
	{
		string name = NewName();
		Assert.Equal(CreateGuildRequest.FailureReason.NoFailure, Create(name));
		string guild = CacheGuildInternal.PlayerGuild.id;
		// Reset and Login replace the first player with a second new one, while the server keeps
		// the first player's guild under the same name.
		Harness.Reset();
		Harness.Login();

		Assert.Equal(CreateGuildRequest.FailureReason.NameAlreadyExists, Create(name));
		Assert.False(CentralCache.IsDesynchronized());
		Coroutine<EnterGuildRequest.FailureReason> enter = GuildManager.Instance.EnterGuild(guild);
		Assert.True(Harness.Finish(enter.coroutine));
		Assert.Equal(EnterGuildRequest.FailureReason.NoFailure, enter.Value);
		Assert.Equal(GuildMemberRole.Ordinary, CacheGuildInternal.PlayerRoleInGuild);
		Assert.Equal(2, CacheGuildInternal.PlayerGuild.MembersCount());
	}
}
