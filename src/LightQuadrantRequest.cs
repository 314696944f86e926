/*
 * Fetches the quests, castles and guilds in a square around a map point and turns them into a
 * LightQuadrant. CreateWWWRequest builds the GET. ProcessResponse deserializes the reply off the
 * main thread, filters it through ValidateResponse, and either builds a new quadrant or updates
 * the one passed in. ValidateResponse also gives each quest a level from three inputs: the quest
 * zone table, the player's castle position and the top three character levels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LightQuadrantRequest : SingleServerRequest
{
    /// <summary>
    /// When non-null, this existing quadrant is updated in place and returned as response instead
    /// of a new one being allocated.
    /// </summary>
    private LightQuadrant currentlyKnown;
    private int centerX;
    private int  centerY;
    private int  radius;

    public LightQuadrant response;

    public LightQuadrantRequest(LightQuadrant currentlyKnown, int centerX, int centerY, int radius) : base()
    {
        this.currentlyKnown = currentlyKnown;
        this.centerX        = centerX;
        this.centerY        = centerY;
        this.radius         = radius;
    }
    
    protected override WWWRequest CreateWWWRequest()
    {
        // The session token is part of the path, so PlayerId.Token must already hold it when the
        // request is created.
        string url = GameInfo.ServerUrl + "/players/token/" + PlayerId.Token +
            "/terrainOccupation/x/" + centerX + "/y/" + centerY + "/radius/" + radius;
        return new WWWGetRequest(url);
    }
        
    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
        ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);
        while (!deserialization.IsDone())
        {
            yield return null;
        }
        Response response = deserialization.GetResult();
        
        // ValidateResponse mutates the arrays inside response: it fills in quest levels and
        // replaces the quest and castle arrays with filtered copies.
        if (ValidateResponse(ref response)) {
            // Bounds are inclusive on both ends, so each side is 2*radius+1: centerX 10 with
            // radius 2 gives x from 8 to 12 and a width of 5.
            int minX = centerX - radius;
            int minY = centerY - radius;
            int maxX = centerX + radius;
            int maxY = centerY + radius;
            if (currentlyKnown == null) {
                this.response = new LightQuadrant(response, minX, minY, maxX - minX + 1, maxY - minY + 1);
            } else {
                // The caller's quadrant object is reused and mutated; the bounds computed above
                // are not applied to it.
                this.response = currentlyKnown;
                this.response.Update(response);
            }
        } else {
            // On validation failure this.response is left unset and a desync is raised.
            CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed));
        }
    }
    
    /// <summary>
    /// Returns false for a null response or a null quest or castle array. Otherwise it returns
    /// true, even if every entry was filtered out. Guilds pass through unchecked.
    /// </summary>
    public static bool ValidateResponse(ref Response response)
    {
        if (response == null) {
            
            return false;
        }
        
        List<int> questApids = new List<int>();
        
        if (response.quests != null) {
            for (int index = 0; index < response.quests.Length; ++index) {
                // The level is computed before validation, so the level check in ValidateQuestData
                // tests this computed value rather than the server's.
                response.quests[index].level = GetLevelForQuest(response.quests[index].ratio, new Vector2(response.quests[index].x, response.quests[index].y));
                // Bad indices are collected in ascending order and removed after the loop, so the
                // indices stay valid while iterating.
                if (!ValidateQuestData(response.quests[index]))
                    questApids.Add(index);
            }
        } else {
            return false;
        }
        RemoveBadQuestData(ref response.quests, questApids);
        
        List<int> castlesIndexToRemove = new List<int>();

        if (response.castles != null) {
            for (int index = 0; index < response.castles.Length; ++index) {
                if (ValidateCastleData(response.castles[index]) == false)
                    castlesIndexToRemove.Add(index);
            }
        } else {
            return false;
        }
        RemoveBadCastleData(ref response.castles, castlesIndexToRemove);

        return true;
    }

    private static void RemoveBadQuestData (ref Response.Quest[] responseQuests, List<int> indexToRemove)
    {
        if (indexToRemove.Count > 0) {
            List<Response.Quest> responseList = new List<Response.Quest>(responseQuests);
            // Removing from the highest index down keeps the lower indices in place: bad indices
            // [1,3] in five quests remove 3 and then 1, leaving entries 0, 2 and 4. Reverse also
            // reorders the caller's list.
            indexToRemove.Reverse();
            foreach (int i in indexToRemove) {
                if (i < responseList.Count) {
                    responseList.RemoveAt(i);
                }
            }
            // The array is reallocated only when something was removed.
            responseQuests = responseList.ToArray();
        }
    }

    private static void RemoveBadCastleData (ref Response.Castle[] responseCastle, List<int> indexToRemove)
    {
        if (indexToRemove.Count > 0) {
            List<Response.Castle> responseList = new List<Response.Castle>(responseCastle);
            indexToRemove.Reverse();
            foreach (int i in indexToRemove) {
                if (i < responseList.Count) {
                    responseList.RemoveAt(i);
                }
            }
            responseCastle = responseList.ToArray();
        }
    }
        
    /// <summary>
    /// Runs every check instead of returning early; any failed check marks the quest invalid. Boss
    /// and Barbarian are rejected even though they lie inside the enum range.
    /// </summary>
    private static bool ValidateQuestData(Response.Quest quest)
    {
        bool valid = true;

        if (quest.mode < IngameMode.Empty || quest.mode >= IngameMode.Count) {
            valid = false;
        }
        
        if (quest.mode == IngameMode.Boss || quest.mode == IngameMode.Barbarian) {
            valid = false;
        }

        if (quest.stage < Stage.Castle || quest.stage >= Stage.Invalid) {
            valid = false;
        }
        
        if (quest.level < 0) {
            valid = false;
        }
        
        if (quest.IsExpirated() == true) {
            valid = false;
        }
        
        // Quests outside CacheMap's usable world bounds are dropped.
        if (CacheMap.GetWorldUsableBounds().ContainsPoint(new Vector2(quest.x, quest.y)) == false) {
            valid = false;
        }

        return valid;
    }
        
    /// <summary>
    /// A castle must have all of the following: bank, honor and treaty data; parseable treaty start
    /// and expiration; a player level of zero or more; a non-empty id and username; and a position
    /// inside the usable bounds. storageLimit and guild are not checked.
    /// </summary>
    private static bool ValidateCastleData (Response.Castle castle)
    {
        bool valid = true;

        if (castle.bankBalances == null || castle.honorBonus == null || castle.peaceTreaties == null) {
            valid = false;
        }
        
        if (castle.peaceTreaties != null && 
            (TimeUtil.IsParsableToDateTime (castle.peaceTreaties.start) == false ||
            TimeUtil.IsParsableToDateTime (castle.peaceTreaties.expiration) == false))
        {
            valid = false;
        }

        if (castle.playerLevel == null) {
            valid = false;
        } else if (castle.playerLevel.level < 0) {
            valid = false;
        }

        if (string.IsNullOrEmpty (castle._id) || string.IsNullOrEmpty (castle.username)) {
            valid = false;
        }

        if (CacheMap.GetWorldUsableBounds().ContainsPoint(new Vector2(castle.x, castle.y)) == false) {
            valid = false;
        }
        return valid;
    }

    /// <summary>
    /// Sorts the shared zone table in place by order on every call, then lets the first matching
    /// zone decide. A zone with radius 0 matches any position; any other zone needs the position
    /// inside a square of that half-side around the player's castle. If no zone matches, an error
    /// is logged and 0 is returned.
    /// </summary>
    public static int GetLevelForQuest(float ratio, Vector2 questPosition)
    {
        System.Array.Sort(TBTable.Info.QuestZones.zones, delegate (SchemaTBTableQuestZone a, SchemaTBTableQuestZone b) {
            if (a.order < b.order) {
                return -1;
            } else {
                return 1;
            }
        });
        
        for (int index = 0; index < TBTable.Info.QuestZones.zones.Length; ++index)
        {
            if (TBTable.Info.QuestZones.zones[index].radius != 0f) {
                if (PlayerRect(TBTable.Info.QuestZones.zones[index].radius).Contains(questPosition))
                {
                    return QuestLevelForRatioVariation(TBTable.Info.QuestZones.zones[index].levelPercentage, ratio);
                }
            } else {
                return QuestLevelForRatioVariation(TBTable.Info.QuestZones.zones[index].levelPercentage, ratio);
            }
        }
        Debug.LogError("Quest level not found!");
        return 0;
    }

    static Rect PlayerRect(float rangeDistance)
    {
        float cx = CentralCache.info.castleCoords[0];
        float cy = CentralCache.info.castleCoords[1];
        // The square is centred on the castle: castle (100, 50) with range 20 gives Rect(80, 30,
        // 40, 40).
        return new Rect(cx - rangeDistance, cy - rangeDistance, 2f * rangeDistance, 2f * rangeDistance);
    }

    /// <summary>
    /// Needs at least three entries in completeCharInfos; with fewer, charList[i] throws.
    /// </summary>
    static int QuestLevelForRatioVariation(float variation, float ratio)
    {
        int teamLevel = 0;

        List<SchemaCharacter> charList = new List<SchemaCharacter>();
        foreach (SchemaCharacter sc in CentralCache.info.completeCharInfos.Values) {
            charList.Add(sc);
        }

        // Sorts by level in descending order, so the first three entries are the highest-level
        // characters.
        charList.Sort(delegate (SchemaCharacter a, SchemaCharacter b) {
            if (a.charInfo.level > b.charInfo.level) {
                return -1;
            } else {
                return 1;
            }
        });

        for (int i = 0; i < 3; ++i)
        {
            teamLevel += charList [i].charInfo.level;
        }

        // Averages the top three levels and floors the result: levels 10, 8, 7 (with a 3 ignored)
        // give floor(25/3) = 8.
        teamLevel = Mathf.FloorToInt(teamLevel / 3.0f);

        // Until the Map2 tutorial is completed, the base drops by 2, possibly to zero or below;
        // the final Max keeps the result at 1 or more.
        if (!CacheTutorial.IsTutorialCompleted(MainTutorialType.Map2)) teamLevel -= 2;
        
        int delta = Mathf.CeilToInt(variation * teamLevel);
        float fmin = teamLevel - delta;
        float fmax = teamLevel + delta;

        // ratio interpolates across [teamLevel-delta, teamLevel+delta] and rounds up. Example:
        // teamLevel 8 and variation 0.25 give delta 2 and a range of 6 to 10; ratio 0.5 then gives
        // ceil(4*0.5+6) = 8.
        return Mathf.Max(Mathf.CeilToInt((fmax - fmin) * ratio + fmin), 1);
    }
    
    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.LightQuadrantRequest, 0);
    }
    
    public class Response
    {
        public Quest[] quests;
        public Castle[] castles;
        public GuildBasicInfo[] guilds;

        public class Quest
        {
            public string _id;
            public int x;
            public int y;
            public int level;
            public float ratio;
            public IngameMode mode;
            public Stage stage;
            public DateTime expireIn;

            public bool IsExpirated()
            {
                // An unset expiry (DateTime.MinValue) means the quest never expires; otherwise it
                // expires once the corrected UTC time reaches expireIn.
                return expireIn != DateTime.MinValue && TimeUtil.GetCorrectedUTCNow() >= expireIn;
            }
        }
        
        public class Castle
        {
            public int x;
            public int y;
            public string _id;
            public string username;
            public Level playerLevel;
            public int honor;
            public Honor honorBonus;
            public Bank bankBalances;
            public StorageLimit storageLimit;
            public PeaceTreaty peaceTreaties;
            public Guild guild;

            public class Level {
                public int level;
            }

            public class Honor {
                public int honorExtraCredit;
            }

            public class Bank {
                public int silver;
                public int stone;
            }

            public class StorageLimit {
                public float safeResources;
                public int silver;
                public int stone;
            }

            public class PeaceTreaty {
                public string start = String.Empty;
                public string expiration = String.Empty;
                public string reason;
            }

            public class Guild
            {
                public string id;
            }
        }
    }
}
