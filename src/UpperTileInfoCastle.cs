/*
 * Holds one castle's display and raid data, built from a light-quadrant response castle and its
 * guild. Reinit derives tier, spoils, peace-treaty times and attackability, and the Pvp table and
 * player level it uses are read at the time of the call. Reinit also increments Version, so
 * readers can compare versions to notice that the castle was re-filled.
 */
using UnityEngine;
using System;
using System.Linq;

public class UpperTileInfoCastle : UpperTileInfo
{
    // Private Members ===============================================================
    private string name;
    private int tier;
    private int level;
    private int honorPoints;
    private int honorCredit;
    private int silverSpoils;
    private int stoneSpoils;
    private PeaceTreatyReason peaceTreatyReason;
    private DateTime peaceTreatyStart;
    private DateTime peaceTreatyEnd;
    /// <summary>
    /// Reflects whether the player could attack this castle at the player's level as of the last
    /// Reinit.
    /// </summary>
    private bool tooLowLevel;
    /// <summary>
    /// Counts Reinit calls on this instance and starts at 0.
    /// </summary>
    private int _version;
    private GuildBasicInfo guildInfo;

    // Public Members ================================================================
    public UpperTileInfoCastle()
    {
        
    }

    public UpperTileInfoCastle(LightQuadrantRequest.Response.Castle castle, GuildBasicInfo guild)
    {
        Reinit(castle, guild);
    }

    // Member Properties ============================================================
    public string Id => this.id;
    public string Name => name;
    public int Tier => tier;
    public int Level => level;
    public int HonorPoints => honorPoints;
    public int HonorCredit => honorCredit;
    public int SilverSpoils => silverSpoils;
    public int StoneSpoils => stoneSpoils;

    public PeaceTreatyReason PeaceTreatyReason => peaceTreatyReason;
    public DateTime PeaceTreatyStart => peaceTreatyStart;
    public DateTime PeaceTreatyEnd => peaceTreatyEnd;
    /// <summary>
    /// Can be negative if the expiration parses earlier than the start.
    /// </summary>
    public TimeSpan PeaceTreatyLength => peaceTreatyEnd - peaceTreatyStart;

    public bool TooLowLevel => tooLowLevel;

    public int Version => _version;

    /// <summary>
    /// A castle without a guild gives an empty id and a null crest.
    /// </summary>
    public string GuildId => guildInfo == null ? string.Empty : guildInfo.id;

    public CrestDescription GuildCrest => guildInfo == null ? null : guildInfo.crest;


    // Public Methods ================================================================
    public void Reinit(LightQuadrantRequest.Response.Castle castle, GuildBasicInfo guild)
    {
        id = castle._id;
        name = castle.username;
        // Tier is level / 4 clamped to 0..9. For example, level 13 gives 3, and level 40 gives 10,
        // which is clamped to 9.
        tier = Mathf.Clamp(castle.playerLevel.level / 4, 0, 9);
        level = castle.playerLevel.level;
        honorPoints = castle.honor;
        honorCredit = castle.honorBonus.honorExtraCredit;

        // calculate spoils
        float maxRaidedPercentage = TBTable.Info.Pvp.GetMaxRaidedPercentage();
        // Only the share of resources not protected by safeResources can be raided.
        float storagePercentage = 1.0f - castle.storageLimit.safeResources;
        float Multiplier = TBTable.Info.Pvp.Multiplier.GetMultiplier(CacheTeamInfo.GetPlayerLevel(), level);
        // Spoils are rounded up. For example, raid share 0.2, 1000 stone, safeResources 0.25 and
        // multiplier 1 give ceil(0.2 × 1000 × 0.75) = 150.
        stoneSpoils = Mathf.CeilToInt(maxRaidedPercentage * castle.bankBalances.stone * storagePercentage * Multiplier);
        silverSpoils = Mathf.CeilToInt(maxRaidedPercentage * castle.bankBalances.silver * storagePercentage * Multiplier);

        peaceTreatyReason = PeaceTreatyReasonUtil.Parse(castle.peaceTreaties.reason);
        peaceTreatyStart = TimeUtil.ParseToDateTime(castle.peaceTreaties.start);
        peaceTreatyEnd = TimeUtil.ParseToDateTime(castle.peaceTreaties.expiration);

        tooLowLevel = !TBTable.Info.Pvp.CanPlayerAttack(CacheTeamInfo.GetPlayerLevel(), castle.playerLevel.level);

        position = new IntVector2(castle.x, castle.y);
        guildInfo = guild;
        ++_version;
    }
    
    // Other Methods =================================================================
    public bool HasValidPeaceTreaty()
    {
        // Returns true up to and including the expiration instant, measured against the corrected
        // UTC time.
        return peaceTreatyEnd >= TimeUtil.GetCorrectedUTCNow();
    }

    public float GetPeaceTreatyRemainingTimeInSeconds()
    {
        TimeSpan remainingPeaceTreatyTime = peaceTreatyEnd - TimeUtil.GetCorrectedUTCNow();
        // Clamped so expired treaties report 0. FindSuggestedCastles relies on exactly 0 meaning
        // no treaty.
        return Mathf.Max(0f, (float) remainingPeaceTreatyTime.TotalSeconds);
    }

    public float GetPeaceTreatyLengthInSeconds()
    {
        return (float) PeaceTreatyLength.TotalSeconds;
    }

    public int GetLevelRatio(int teamLevel)
    {
        // Absolute level difference, so levels 13 and 10 give 3 either way.
        return Mathf.Abs(level - teamLevel);
    }

    public float GetDistance(Vector2 position)
    {
        return Mathf.Abs(Vector2.Distance(this.position.ToVector2(), position));
    }
}
