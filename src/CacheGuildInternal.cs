/*
 * Holds the client-side guild state as static fields: the player's own guild with the role, chat
 * token and room id taken from it, pending invites, guild and player search results, suggested
 * guilds, viewed guild details, season winners, vault gifts and the current season's timing. Init
 * fills it from the player schema, then the mutation helpers change the cached guild and invite
 * lists in place. The guild helpers forward to the cached PlayerGuildDetailedInfo, so they need
 * Init or the PlayerGuild setter to have stored a guild first. The season helpers compare the
 * corrected UTC clock with SeasonInfo's start and end, and roll the season forward once it has run
 * out.
 */
using System;
using System.Linq;
using UnityEngine;

public static class CacheGuildInternal
{
    private static PlayerGuildDetailedInfo _playerGuild                         = null;
    private static GuildMemberRole         _playerRoleInGuild                  = GuildMemberRole.Invalid;
    private static String                  _guildChatToken                     = String.Empty;
    private static String                  _guildChatRoomId                    = String.Empty;

    /// <summary>
    /// Setting the guild also re-derives the cached role, chat token and room id. Setting null puts
    /// them back to Invalid and empty, so they never hold values from an earlier guild.
    /// </summary>
    public static PlayerGuildDetailedInfo PlayerGuild
    {
        get
        {
            return _playerGuild;
        }
        set
        {
            _playerGuild = value;

            if (_playerGuild != null)
            {
                // The role is looked up from the guild's member data using the local player's core
                // user id.
                _playerRoleInGuild = _playerGuild.GetRoleFromPlayerId(PlayerId.CoreUserId);
                _guildChatToken = _playerGuild.chatToken;
                _guildChatRoomId = _playerGuild.chatRoomId;
            }
            else
            {
                _playerRoleInGuild = GuildMemberRole.Invalid;
                _guildChatToken = string.Empty;
                _guildChatRoomId = string.Empty;
            }
        }
    }

    /// <summary>
    /// Read-only from outside: it changes only through the PlayerGuild setter, Init and
    /// PromotePlayer.
    /// </summary>
    public static GuildMemberRole PlayerRoleInGuild
    {
        get{ return _playerRoleInGuild; }
    }

    public static String GuildChatToken
    {
        get { return _guildChatToken; }
        set { _guildChatToken = value; }
    }

    public static String GuildChatRoomId
    {
        get { return _guildChatRoomId; }
        set { _guildChatRoomId = value; }
    }

    private static bool            _isPlayerGuildDetailsDirty          = false;

    /// <summary>
    /// Only stores the flag; nothing in this class reads it, so callers decide when to refetch.
    /// </summary>
    public static bool   IsPlayerGuildDetailsDirty
    {
        get{ return _isPlayerGuildDetailsDirty; }
        set{ _isPlayerGuildDetailsDirty = value;  }
    }

    //Invites
    private static int              _inviteCount                        = 0;
    private static GuildSearchInfo[]  _invites                         = null;

    public static int InviteCount
    {
        get{ return _inviteCount; }
    }

    /// <summary>
    /// The setter keeps _inviteCount equal to the array length and treats null as zero invites.
    /// </summary>
    public static GuildSearchInfo[] Invites
    {
        get
        {
            return _invites;
        }
        set
        {
            _invites = value;
            _inviteCount = (_invites == null) ? 0 : _invites.Length;
        }
    }

    //Seach Guild
    private static bool                            _isGuildSearchDirty          = false;
    private static String                          _guildSearchName             = null;
    private static GuildSearchInfo[]               _guildSearchResultCache      = null;

    public static bool            IsGuildSearchDirty
    {
        get{ return _isGuildSearchDirty; }
        set{ _isGuildSearchDirty = value;  }
    }

    public static String          GuildSearchName
    {
        get{ return _guildSearchName; }
        set{ _guildSearchName = value;  }
    }

    public static GuildSearchInfo[] GuildSearchResultCache
    {
        get{ return _guildSearchResultCache; }
        set{ _guildSearchResultCache = value;  }
    }

    //Seach Player
    private static bool _isPlayerSearchDirty        = false;
    private static String _playerSearchName         = null;
    private static PlayerSearchInfo[] _playerSearchResultCache     = null;

    public static bool IsPlayerSearchDirty
    {
        get{ return _isPlayerSearchDirty; }
        set{ _isPlayerSearchDirty = value;  }
    }

    public static String PlayerSearchName
    {
        get{ return _playerSearchName; }
        set{ _playerSearchName = value;  }
    }

    public static PlayerSearchInfo[] PlayerSearchResultCache
    {
        get{ return _playerSearchResultCache; }
        set{ _playerSearchResultCache = value;  }
    }

    //Suggested
    private static bool _isSuggestedGuildsDirty = false;
    private static GuildSearchInfo[] _suggestedGuildsResultCache = null;

    public static bool IsSuggestedGuildDirty
    {
        get { return _isSuggestedGuildsDirty; }
        set { _isSuggestedGuildsDirty = value; }
    }

    public static GuildSearchInfo[] SuggestedGuildsResultCache
    {
        get { return _suggestedGuildsResultCache; }
        set { _suggestedGuildsResultCache = value; }
    }

    //Guild details
    private static bool             _isGuildDetailsDirty = false;
    private static GuildDetailedInfo _guildDetailsCache = null;

    public static bool IsGuildDetailsDirty
    {
        get { return _isGuildDetailsDirty; }
        set { _isGuildDetailsDirty = value; }
    }

    public static GuildDetailedInfo GuildDetailsCache
    {
        get { return _guildDetailsCache; }
        set { _guildDetailsCache = value; }
    }

    //SeasonWinners
    private static bool _isSeasonWinnersDirty = true;
    private static SeasonWinnerInfo[] _seasonWinnersCache = null;

    public static bool IsSeasonWinnersDirty
    {
        get { return _isSeasonWinnersDirty; }
        set { _isSeasonWinnersDirty = value; }
    }

    public static SeasonWinnerInfo[] SeasonWinnersCache
    {
        get { return _seasonWinnersCache; }
        set { _seasonWinnersCache = value; }
    }

    private static SchemaPlayer.SeasonInfo _seasonInfo = null;
    /// <summary>
    /// Highest season number whose results count as seen; compared with SeasonInfo.seasonNumber to
    /// decide whether the end-of-season popup is due.
    /// </summary>
    private static int _lastSeasonViewed;

    public static SchemaPlayer.SeasonInfo SeasonInfo
    {
        get { return _seasonInfo; }
        set { _seasonInfo = value; }
    }

    private static int _goldEarned;
    public static int SeasonGoldEarned
    {
        get { return _goldEarned; }
    }

    private static SchemaPlayer.CurrentSeasonWinner _currentSeasonWinner;

    public static SchemaPlayer.CurrentSeasonWinner CurrentSeasonWinner
    {
        get { return _currentSeasonWinner; }
        set { _currentSeasonWinner = value; }
    }

    private static GuildVaultGiftDescription[] _vaultGifts = null;

    public static GuildVaultGiftDescription[] VaultGifts
    {
        get { return _vaultGifts; }
        set { _vaultGifts = value; }
    }

    public static MemberSeasonReport[] SeasonReport { get; set; }

    /// <summary>
    /// Assigning PlayerGuild first builds the guild and derives its role and chat values. The next
    /// lines then overwrite those with the values the server sent in the basic guild record. When
    /// the schema has no guild, the earlier guild state is left untouched.
    /// </summary>
    public static void Init(SchemaPlayer schemaPlayer)
    {
        if(schemaPlayer.guild != null)
        {
            PlayerGuild = PlayerGuildDetailedInfo.CreateFromGuildBasic(schemaPlayer.guild);
            _playerRoleInGuild = schemaPlayer.guild.role;
            _guildChatToken = schemaPlayer.guild.chatToken;
            _guildChatRoomId = schemaPlayer.guild.chatRoomId;
            _goldEarned = schemaPlayer.guild.seasonRewardTotalEarned;
        }
        // Invites always start as an empty array, so RemoveInvitesFrom can filter it without a
        // null check.
        Invites = new GuildSearchInfo[0];

        _lastSeasonViewed         = schemaPlayer.lastSeasonResultsSeen;
        SeasonInfo                = schemaPlayer.season;
        CurrentSeasonWinner       = schemaPlayer.currentSeasonWinner;

        // Runs after _lastSeasonViewed and SeasonInfo are loaded. If a newer season exists than
        // the one last seen, it queues a results request and marks that season as seen. For
        // example, last seen 3 and current 4 queues the request and sets the value to 4.
        UpdateLastSeasonResultsSeen();
    }

    public static void ClearInvitesList()
    {
        _invites = new GuildSearchInfo[0];
        _inviteCount = 0;
    }

    /// <summary>
    /// Drops every invite from the given guild id, however many there are, and recounts. It expects
    /// _invites to be non-null, which Init guarantees.
    /// </summary>
    public static void RemoveInvitesFrom(string guildId)
    {
        _invites = _invites.Where(invite => invite.id != guildId).ToArray();
        _inviteCount = _invites.Length;
    }

    /// <summary>
    /// This helper and the other guild edits below need a cached guild; with _playerGuild null they
    /// throw.
    /// </summary>
    public static void KickPlayerFromGuild(string playerId)
    {
        _playerGuild.KickPlayer(playerId);
    }

    public static void PromotePlayer(string playerId)
    {
        _playerGuild.PromotePlayer(playerId);
        // After a promotion the cached role is looked up again from the guild's member data. Kick
        // and Demote do not refresh it.
        _playerRoleInGuild = _playerGuild.GetRoleFromPlayerId(PlayerId.CoreUserId);
    }

    public static void DemotePlayer(string playerId)
    {
        _playerGuild.DemotePlayer(playerId);
    }

    public static void ChangeDescription(string description)
    {
        _playerGuild.ChangeDescription(description);
    }

    public static void ChangeGuildStatus(GuildStatus guildStatus)
    {
        _playerGuild.ChangeGuildStatus(guildStatus);
    }

    public static void ChangeHonorRequeriment(int honor)
    {
        _playerGuild.ChangeHonorRequeriment(honor);
    }

    /// <summary>
    /// True only when the current season number is ahead of the last one seen. Because Init marks
    /// the current season as seen, this stays false until UpdateSeasonInfo advances the season
    /// number.
    /// </summary>
    public static bool CanShowEndSeasonPopup()
    {
        return SeasonInfo != null && SeasonInfo.seasonNumber > _lastSeasonViewed;
    }

    public static void UpdateLastSeasonResultsSeen()
    {
        if(SeasonInfo != null)
        {
            // The results request is queued only when the season moved forward. The seen marker is
            // updated in every case, including when it would go backwards.
            if (_lastSeasonViewed < SeasonInfo.seasonNumber)
            {
                SeasonResultRequest request = new SeasonResultRequest();
                RequestQueue.Instance.Add(request);
            }

            _lastSeasonViewed = SeasonInfo.seasonNumber;
        }
    }

    /// <summary>
    /// Removes every gift whose _id matches and marks the bazaar cache dirty, so the next bazaar
    /// read reloads. It expects _vaultGifts to be non-null.
    /// </summary>
    public static void ClaimGuildVaultReward(string giftId)
    {
        _vaultGifts = _vaultGifts.Where(gift => gift._id != giftId).ToArray();
        CacheBazaar.SetDirty();
    }

    /// <summary>
    /// Returns whole seconds left only while now lies strictly between start and end. For example,
    /// an end 90.7 s away returns 90, since the cast truncates. Before the start, after the end or
    /// with no SeasonInfo it returns 0.
    /// </summary>
    public static int GetSeasonRemainingTime()
    {
        if (SeasonInfo != null && TimeUtil.GetCorrectedUTCNow() > SeasonInfo.startDate && TimeUtil.GetCorrectedUTCNow() < SeasonInfo.endDate)
        {
            TimeSpan liveTime = SeasonInfo.endDate - TimeUtil.GetCorrectedUTCNow();
            if (liveTime.TotalSeconds > 0)
                return (int)liveTime.TotalSeconds;
        }
        return 0;
    }

    /// <summary>
    /// Needs SeasonInfo to be set; there is no null check.
    /// </summary>
    public static DateTime GetSeasonEnd()
    {
        return SeasonInfo.endDate;
    }

    /// <summary>
    /// Returns the fraction of the season that has passed. For example, 3.5 days into a 7-day
    /// season gives 0.5. Outside the season window, or with no SeasonInfo, it returns 1.
    /// </summary>
    public static float GetNormalizedSeasonTime()
    {
        if (SeasonInfo != null && TimeUtil.GetCorrectedUTCNow() > SeasonInfo.startDate && TimeUtil.GetCorrectedUTCNow() < SeasonInfo.endDate)
        {
            TimeSpan duration = (SeasonInfo.endDate - SeasonInfo.startDate);
            return (float)(TimeUtil.GetCorrectedUTCNow() - SeasonInfo.startDate).TotalSeconds / (float)duration.TotalSeconds;
        }
        return 1;
    }

    public static void UpdateSeasonInfo()
    {
        // Triggers whenever GetSeasonRemainingTime reports 0. Each call moves forward by one
        // season only, so a clock several seasons ahead needs repeated calls to catch up.
        if (SeasonInfo != null && GetSeasonRemainingTime() == 0)
        {
            SeasonInfo.seasonNumber++;

            // The new season starts exactly where the old one ended and lasts the table's
            // seasonDurationInDays.
            SeasonInfo.startDate = SeasonInfo.endDate;
            SeasonInfo.endDate = SeasonInfo.endDate.AddDays(TBTable.Info.Constants.seasonDurationInDays);
            // Theme ids cycle from 1 to themes.Length. With 3 themes, 2 becomes 3 and 3 wraps to
            // 1.
            SeasonInfo.themedId = SeasonInfo.themedId + 1 > TBTable.Info.Events.themes.Length ? 1 : SeasonInfo.themedId + 1;

            CacheThemedSeason.UpdateCurrentSeason();
        }
    }
}
