/*
 * Exposes read-only guild state held in CacheGuildInternal by forwarding each property, and
 * derives role and membership checks from it. The leader and guardians count as privileged, and
 * recruiting also needs room under the table's member limit.
 */
using UnityEngine;

public static class CacheGuild
{
	public static PlayerGuildDetailedInfo PlayerGuild
	{
		get
		{
			return CacheGuildInternal.PlayerGuild;
		}
	}

	public static GuildMemberRole PlayerRoleInGuild
	{
		get
		{
			return CacheGuildInternal.PlayerRoleInGuild;
		}
	}

	public static string GuildChatToken
	{
		get
		{
			return CacheGuildInternal.GuildChatToken;
		}
	}

	public static string GuildChatRoomId
	{
		get
		{
			return CacheGuildInternal.GuildChatRoomId;
		}
	}

	public static int InviteCount
	{
		get
		{
			return CacheGuildInternal.InviteCount;
		}
	}

	public static GuildSearchInfo[] Invites
	{
		get
		{
			return CacheGuildInternal.Invites;
		}
	}

	public static bool IsGuildSearchDirty
	{
		get
		{
			return CacheGuildInternal.IsGuildSearchDirty;
		}
	}

	public static string GuildSearchName
	{
		get
		{
			return CacheGuildInternal.GuildSearchName;
		}
	}

	public static GuildBasicInfo[] GuildSearchResultCache
	{
		get
		{
			return CacheGuildInternal.GuildSearchResultCache;
		}
	}

	public static bool IsPlayerSearchDirty
	{
		get
		{
			return CacheGuildInternal.IsPlayerSearchDirty;
		}
	}

	public static string PlayerSearchName
	{
		get
		{
			return CacheGuildInternal.PlayerSearchName;
		}
	}

	public static PlayerSearchInfo[] PlayerSearchResultCache
	{
		get
		{
			return CacheGuildInternal.PlayerSearchResultCache;
		}
	}

	public static bool IsGuildDetailsDirty
	{
		get
		{
			return CacheGuildInternal.IsGuildDetailsDirty;
		}
	}

	public static GuildDetailedInfo GuildDetailsCache
	{
		get
		{
			return CacheGuildInternal.GuildDetailsCache;
		}
	}

	public static GuildVaultGiftDescription[] VaultGifts
	{
		get
		{
			return CacheGuildInternal.VaultGifts;
		}
	}


	public static bool HasPrivilegies()
	{
		return (PlayerRoleInGuild == GuildMemberRole.Leader || PlayerRoleInGuild == GuildMemberRole.Guardian);
	}

	public static bool IsLeader()
	{
		return PlayerRoleInGuild == GuildMemberRole.Leader;
	}

	/// <summary>
	/// Requires the player to be in a guild, since PlayerGuild is read without a null check. One
	/// member is added to the guardians and ordinaries, so 3 guardians and 10 ordinaries make 14,
	/// and that must be below TotalMembers.
	/// </summary>
	public static bool CanRecruit()
	{
		int currentPlayers = 1 + PlayerGuild.guardians.Length + PlayerGuild.ordinaries.Length;

		return HasPrivilegies() && (currentPlayers < TBTable.Info.Guild.TotalMembers);
	}

	public static bool IsInGuild()
	{
		return (PlayerGuild != null);
	}

	public static bool HasGifts()
	{
		// True only inside a guild, and only when at least one vault gift has a RestingTime above
		// zero.
		return IsInGuild() && 
			   VaultGifts != null &&
			   VaultGifts.Length > 0 &&
			   System.Array.Exists(VaultGifts, obj => obj.RestingTime > 0);
	}
}
