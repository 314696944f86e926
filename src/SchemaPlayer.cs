/*
 * Data shapes for the player section of the login reply, filled by JSON deserialization.
 * SchemaBookmark mirrors the castle fields of a map quadrant and adds a target id and a note. In
 * the login code, mission and missions go to CacheMission, the A/B version goes to table loading,
 * and analytics goes to the analytics logger. PlayerLevel is also the shape used by the building
 * status reply.
 */
using System;

public class SchemaBookmark
{
    public int x;
    public int y;
    public string username;
    public BLevel playerLevel;
    public int honor;
    public BHonor honorBonus;
    public BBank bankBalances;
    public BStorageLimit storageLimit;
    public string targetId;
    public string note;

    public class BLevel
    {
        public int level;
    }

    public class BHonor
    {
        public int honorExtraCredit;
    }

    public class BBank
    {
        public int silver;
        public int stone;
    }

    public class BStorageLimit
    {
        public float safeResources;
        public int silver;
        public int stone;
    }
}

public class SchemaPlayer
{
    /// <summary>
    /// CacheBookmarks.Init is given the whole player object rather than this array.
    /// </summary>
    public SchemaBookmark[] bookmarks;
    public SchemaMissionLogin mission;
    public SchemaMissionLogin[] missions;
    public int x;
    public int y;
    public int honor; 
    public bool rating;
    public int renamedTimes;
    public PlayerLevel playerLevel;
    public InternalCollectTime lastCollected;
    public CurrentTeam[] currentTeam;
    public CurrentTeam[] defenseTeam;
    public int blacksmith;
    public InternalBankBalances bankBalances;
    public Analytics analytics;
    /// <summary>
    /// Passed to CentralCache.WaitForTableLoad during login, before the team info is built.
    /// </summary>
    public string spreadsheetABTestingVersion;
    public string spreadsheetABTestingVersionAnalytics;
    public SchemaPurchasedPeaceTreaties peaceTreaties;
    public string pet;
    public string defensePet;
    public SchemaPet[] playerPets;
    public string mercenary;
    public string mercenaryDefense;
    public SchemaMercenary[] playerMercenaries;
    public SchemaCharacter[] completeCharInfos;
    public SchemaBuildings buildings;
    public SchemaResearches researches;
    public SchemaMasteries masteryLevel;
    public SchemaScroll[] activeScrolls;
    public float[] groupCoords;
    public TutorialVersion tutorialVersion;
    public int[] tutorialState;
    public DailyRewardVersion dailyRewardVersion;
    public string lastActivity;
    public SchemaGuildLogin guild;
    public SeasonInfo season;
    public CurrentSeasonWinner currentSeasonWinner;
    public int lastSeasonResultsSeen;
    public int lastDailyRewardDay;
    public int numOfBuilders;

    /// <summary>
    /// Also deserialized from the buildings status reply, where level and xpRatio go to
    /// CacheTeamInfo.SetPlayerLevelAndPercentage.
    /// </summary>
    public class PlayerLevel
    {
        public int level;
        public float xpRatio;
    }

    public class InternalCollectTime
    {
        /// <summary>
        /// Collection times per resource, kept as strings rather than DateTime.
        /// </summary>
        public string[] stone;
        public string[] silver;
    }

    public class CurrentTeam
    {
        public string completeCharInfoId;
        public int teamIndex;
    }
    
    public class InternalBankBalances
    {
        public int stone;
        public int silver;
        public int gold;
    }

    public class Analytics
    {
        /// <summary>
        /// Handed to the analytics logger's InitAnalyticsData on login; it holds one integer per
        /// spending category.
        /// </summary>
        public GoldSpent goldSpent;

        public class GoldSpent
        {
            public int other;
            public int hireBuilder;
            public int dailyRewardChest;
            public int powerUpChest;
            public int gearUpChest;
            public int starterChest;
            public int treasure;
            public int craft;
            public int research;
            public int resourceConversion;
            public int mercenary;
            public int pet;
            public int training;
            public int buildingPremium;
            public int trainingHurry;
            public int reloadHurry;
            public int researchHurry;
            public int buildingHurry;
            public int truce;
            public int heal;
        }
    }

    /// <summary>
    /// Unlike the string timestamps elsewhere in this schema, season dates deserialize directly to
    /// DateTime.
    /// </summary>
    public class SeasonInfo
    {
        public string _id;
        public int seasonNumber;
        public DateTime startDate;
        public DateTime endDate;
        public int themedId;
    }
    
    public class CurrentSeasonWinner
    {
        public string guildName;
        public CrestDescription crest;
    }
}
