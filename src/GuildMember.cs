/*
 * Serializable data models for guilds: a member with a castle position, summary and search rows,
 * season reports with per-member deltas, and a detailed guild holding one leader plus guardian and
 * ordinary arrays. Role lookups scan the leader, then guardians, then ordinaries, so the first
 * match wins. The player's own guild subclass edits those arrays when kicking, promoting or
 * demoting, always replacing an array with a new one instead of mutating it. It bumps
 * versionControl after local edits and after failed operations. Kicking also prunes the season
 * report cache, while role changes keep it.
 */
using System;
using System.Linq;

public class GuildMember
{
    public string playerId;
    public int level;
    public int x, y; //point
    public string username;
    public int honor;

    public GuildMember()
    {
        playerId = string.Empty;
        level = 0;
        x = 0;
        y = 0;
        username = string.Empty;
    }

    public GuildMember(string playerId, int level, int x, int y, string username)
    {
        this.playerId = playerId;
        this.level = level;
        this.x = x;
        this.y = y;
        this.username = username;
    }

    /// <summary>
    /// Neither constructor sets this; PromotePlayer and DemotePlayer assign it on the member they
    /// move.
    /// </summary>
    public GuildMemberRole Role
    {
        set;
        get;
    }

    /// <summary>
    /// Builds a member from the local player's cached id, level, name and castle coordinates.
    /// </summary>
    public static GuildMember CreateGuildMemberFromMyInfo()
    {
        IntVector2 playerXY = CacheMap.GetPlayerCastleXY();

        return new GuildMember(PlayerId.CoreUserId, CacheTeamInfo.GetPlayerLevel(), playerXY.x, playerXY.y, CacheTeamInfo.GetPlayerName());
    }
}

[Serializable]
public class GuildBasicInfo
{
    public string _id;

    public CrestDescription crest;
    public string guildName;

    /// <summary>
    /// Property view of the serialized _id field.
    /// </summary>
    public string id
    {
        get { return _id;}
        set { _id = value;}
    }
}

[Serializable]
public class GuildSearchInfo : GuildBasicInfo
{
    public int position; // cuz of sorting
    public int honorPoints;
    public int level;
}

[Serializable]
public class SeasonWinnerInfo : GuildSearchInfo
{
    public int seasonNumber;
    public string leaderName;
    public string topPlayerName;
    public int goldEarned;
}

[Serializable]
public class MemberSeasonReport
{
    /// <summary>
    /// Identifies the member by _id, which RemovePlayer matches against the kicked player's id.
    /// </summary>
    public PlayerInfo player;
    public SeasonInfo seasonBeginningInfo;
    public SeasonInfo currentInfo;

    /// <summary>
    /// Change since the season start: honor 120 now against 100 at the start gives 20. Both
    /// SeasonInfo objects must be non-null.
    /// </summary>
    public int HonorDelta
    {
        get { return currentInfo.honor - seasonBeginningInfo.honor;}
    }
    public int LevelDelta
    {
        get { return currentInfo.level - seasonBeginningInfo.level;}
    }
    public int GiftsDelta
    {
        get { return currentInfo.gifts - seasonBeginningInfo.gifts; }
    }


    [Serializable]
    public class PlayerInfo
    {
        public string _id;
        public string username;
    }

    [Serializable]
    public class SeasonInfo
    {
        public int honor;
        public int level;
        public int gifts;
    }


}


[Serializable]
public class GuildDetailedInfo : GuildBasicInfo
{
    public int position; // cuz of sorting
    public int honorPoints;
    public GuildStatus guildStatus;
    public string description;
    public GuildMember leader;
    public GuildMember[] guardians;
    public GuildMember[] ordinaries;
    public int vaultCredits;
    public Constraints recruitmentConstraints;

    /// <summary>
    /// Both vaultCredits and the honor constraint start at -1 rather than 0.
    /// </summary>
    public GuildDetailedInfo()
    {
        vaultCredits = -1;
        recruitmentConstraints= new Constraints();
    }

    /// <summary>
    /// Forwards to recruitmentConstraints, which the constructor creates.
    /// </summary>
    public int MinimumHonor
    {
        get { return recruitmentConstraints.minimumHonor; }
        set { recruitmentConstraints.minimumHonor = value; }
    }

    public int MembersCount()
    {
        // Always counts one for the leader, even when leader is null; with 2 guardians and 5
        // ordinaries the result is 8.
        int total = 1;

        if (guardians != null)
        {
            total += guardians.Length;
        }

        if (ordinaries != null)
        {
            total += ordinaries.Length;
        }

        return total;
    }

    /// <summary>
    /// Copies only the id, crest and name. The empty member arrays let later ToList calls work
    /// without a null check.
    /// </summary>
    public static GuildDetailedInfo CreateFromGuildBasic(GuildBasicInfo guildBasic)
    {
        return new GuildDetailedInfo() {
            id = guildBasic.id,
            crest = guildBasic.crest,
            guildName = guildBasic.guildName,
            guardians = new GuildMember[0],
            ordinaries = new GuildMember[0]
        };
    }

    /// <summary>
    /// Returns Invalid when the id is in no group, including when all groups are null.
    /// </summary>
    public GuildMemberRole GetRoleFromPlayerId(string playerId)
    {
        if (leader != null && leader.playerId == playerId)
        {
            return GuildMemberRole.Leader;
        }
        else if (guardians != null && guardians.Any(member => member.playerId == playerId))
        {
            return GuildMemberRole.Guardian;
        }
        else if (ordinaries != null && ordinaries.Any(member => member.playerId == playerId))
        {
            return GuildMemberRole.Ordinary;
        }

        return GuildMemberRole.Invalid;
    }

    public GuildMember GetMemberFromId(string playerId)
    {
        GuildMemberRole role;
        return GetMemberFromId(playerId, out role);
    }

    /// <summary>
    /// Checks with Any, then fetches with First, so each matching group is scanned twice. When
    /// nothing matches, role is Invalid and the result is null.
    /// </summary>
    public GuildMember GetMemberFromId(string playerId, out GuildMemberRole role)
    {
        if (leader != null && leader.playerId == playerId)
        {
            role = GuildMemberRole.Leader;
            return leader;
        }
        else if (guardians != null && guardians.Any(member => member.playerId == playerId))
        {
            role = GuildMemberRole.Guardian;
            return guardians.First(member => member.playerId == playerId);
        }
        else if (ordinaries != null && ordinaries.Any(member => member.playerId == playerId))
        {
            role = GuildMemberRole.Ordinary;
            return ordinaries.First(member => member.playerId == playerId);
        }
               
        role = GuildMemberRole.Invalid;
        return null;
    }

    [Serializable]
    public class Constraints
    {
        public int minimumHonor;

        public Constraints()
        {
            minimumHonor = -1;
        }
    }
}

[Serializable]
public class PlayerGuildDetailedInfo : GuildDetailedInfo
{
    /// <summary>
    /// Counter bumped after each local description, status or honor change, and after a failed
    /// kick, promote or demote.
    /// </summary>
    public int     versionControl;

    //chat
    public string chatToken;
    public string chatRoomId;

    //vault
    public float vaultRatio;

    public static PlayerGuildDetailedInfo CreateFromGuildBasic(GuildBasicInfo guildBasic)
    {
        return new PlayerGuildDetailedInfo()
        {
            id = guildBasic.id,
            crest = guildBasic.crest,
            guildName = guildBasic.guildName,
            guardians = new GuildMember[0],
            ordinaries = new GuildMember[0],
            versionControl = -1,
            vaultCredits = -1
        };
    }

    /// <summary>
    /// RemovePlayer returns true on failure, so success is its negation; only a failed kick
    /// increments versionControl.
    /// </summary>
    public bool KickPlayer(string playerId)
    {
        bool success = !RemovePlayer(playerId, false);
        if (!success)
        {
            versionControl++;
        }
        return success;
    }

    /// <summary>
    /// Returns true on failure: the leader cannot be removed, and an unknown id changes nothing. On
    /// success, every entry with the id is filtered out of its group into a new array.
    /// </summary>
    private bool RemovePlayer(string playerId, bool isPromoteOrDemode)
    {
        if (leader != null && leader.playerId == playerId)
        {
            UnityEngine.Debug.LogError("Leader shouldn't be kicked from guild");
            return true;
        }
        else if (guardians != null && guardians.Any(member => member.playerId == playerId))
        {
            guardians = guardians.Where(member => member.playerId != playerId).ToArray();
        }
        else if (ordinaries != null && ordinaries.Any(member => member.playerId == playerId))
        {
            ordinaries = ordinaries.Where(member => member.playerId != playerId).ToArray();
        }
        else
        {
            UnityEngine.Debug.LogError("Player not found in Guild");
            return true;
        }

        // Role changes reuse this removal, so the flag keeps the player's season report entry
        // unless they actually leave.
        if(!isPromoteOrDemode
            && CacheGuildInternal.SeasonReport != null
            && CacheGuildInternal.SeasonReport.Length > 0)
        {

            CacheGuildInternal.SeasonReport = CacheGuildInternal.SeasonReport.Where(info => info.player._id != playerId).ToArray();
        }

        return false;
    }

    public bool PromotePlayer(string playerId)
    {
        GuildMemberRole role;

        // The member object is captured before RemovePlayer so it can be re-added to another
        // group.
        GuildMember member = GetMemberFromId(playerId, out role);

        switch(role)
        {
            case GuildMemberRole.Leader:
                UnityEngine.Debug.LogError("Can't promote Leader");
                break;
            case GuildMemberRole.Guardian:
                // Swaps places: the guardian becomes leader, and the previous leader is appended
                // to guardians.
                RemovePlayer(playerId, true);
                var whenGuardian = guardians.ToList();
                whenGuardian.Add(leader);
                guardians = whenGuardian.ToArray();
                leader = member;
                member.Role = GuildMemberRole.Leader;
                return true;
            case GuildMemberRole.Ordinary:
                // The slot check happens before removal, so a full guardian list leaves the member
                // an ordinary.
                if(guardians.Length < TBTable.Info.Guild.Constants.maxGuardians)
                {
                    RemovePlayer(playerId, true);
                    var whenOrdinary = guardians.ToList();
                    whenOrdinary.Add(member);
                    guardians = whenOrdinary.ToArray();
                    member.Role = GuildMemberRole.Guardian;
                    return true;
                }
                else
                {
                    UnityEngine.Debug.LogError("No free guardian slot");
                }
                break;
            case GuildMemberRole.Invalid:
                UnityEngine.Debug.LogError("Player not found in Guild");
                break;
        }

        // Error case, force refresh
        versionControl++;
        return false;
    }

    public bool DemotePlayer(string playerId)
    {
        GuildMemberRole role;

        GuildMember member = GetMemberFromId(playerId, out role);

        switch (role)
        {
            case GuildMemberRole.Leader:
                UnityEngine.Debug.LogError("Can't demote Leader");
                break;
            case GuildMemberRole.Guardian:
                // Moves a guardian to the end of the ordinaries array; leaders and ordinaries
                // cannot be demoted.
                RemovePlayer(playerId, true);
                var whenOrdinary = ordinaries.ToList();
                whenOrdinary.Add(member);
                ordinaries = whenOrdinary.ToArray();
                member.Role = GuildMemberRole.Ordinary;
                return true;
            case GuildMemberRole.Ordinary:
                UnityEngine.Debug.LogError("Can't demote Ordinary");
                break;
            case GuildMemberRole.Invalid:
                UnityEngine.Debug.LogError("Player not found in Guild");
                break;
        }

        // Error case, force refresh
        versionControl++;
        return false;
    }

    public void ChangeDescription(string description)
    {
        this.description = description;
        versionControl++;
    }

    public void ChangeGuildStatus(GuildStatus guildStatus)
    {
        this.guildStatus = guildStatus;
        versionControl++;
    }

    public void ChangeHonorRequeriment(int honor)
    {
        MinimumHonor = honor;
        versionControl++;
    }

    /// <summary>
    /// Appends the local player built from cached info. Requires ordinaries to be non-null, since
    /// ToList throws on null, and does not check whether the player is already listed.
    /// </summary>
    public void AddMyselfAsOrdinary()
    {
        GuildMember myself = GuildMember.CreateGuildMemberFromMyInfo();

        var ordinaryList = ordinaries.ToList();
        ordinaryList.Add(myself);
        ordinaries = ordinaryList.ToArray();
    }
}
