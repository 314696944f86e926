/*
 * Turns gameplay, economy, tutorial and error happenings into named analytics events with string
 * fields. Each event dictionary comes from the owning AnalyticsManager's CreateEventDictionary and
 * goes back through its LogEvent. Most numbers are reported as bucketed ranges such as "10 : 15",
 * built by the GetValueRange overloads and FormatRange, rather than as raw values. Stopwatches for
 * session, map, village, battle and tutorial time are driven both by explicit calls and by
 * GameManager state hooks that the constructor subscribes, and Init resets them all at session
 * start. Gold purchases feed an in-memory per-category table that raises milestone events as the
 * running total crosses each threshold, while a separate one-time event, kept in player prefs,
 * fires once a stored total reaches 50.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using static SchemaPlayer;
using static SchemaTBTable;

public class AnalyticsLogger
{
    /// <summary>
    /// Where the next battle was launched from; SetBattleStartParameters stores it and the quest
    /// and PvP start events write it as "Started_by".
    /// </summary>
    public enum BattleStartedBy
    {
        Worldmap,
        Suggestion,
        Revenge,
        Ranking,
        Bookmark,
        Chat,
    }

    public enum SilverSpentEvents
    {
        Archers,
        Catapult,
        Research,
        Building,
        Craft,
        Pet,
        TrainHero,
        Number,
        Invalid
    }

    /// <summary>
    /// Gold spending categories. Number and Invalid are not categories: LogGoldSpent drops both,
    /// and LogInitialGoldSpent walks the values from 0 up to Number, so any new category has to be
    /// placed before Number to be counted there.
    /// </summary>
    public enum GoldSpentEvents
    {
        Heal,
        Craft,
        Mercenary,
        Pet,
        BuildingHurry,
        BuildingPremium,
        Research,
        ResearchHurry,
        ReloadHurry,
        ResourceConversion,
        PeaceTreaty,
        TrainHeroHurry,
        TrainHero,
        HireBuilder,
        Treasure,
        StarterChest,
        GearUpChest,
        PowerUpChest,
        DailyRewardChest,
        Other,
        Number,
        Invalid
    }

    /// <summary>
    /// User action in a shop or converter popup; only Convert makes LogPopupMoneyConvert record
    /// gold spending.
    /// </summary>
    public enum FlowEvent
    {
        Close,
        Convert,
        Enter
    }

    /// <summary>
    /// Tutorial checkpoints for LogTutorialStep; EndTutorial, Spent50Gold, Number and Invalid
    /// produce no event there.
    /// </summary>
    public enum TutorialStep
    {
        TutorialStart,
        FirstCombat,
        SecondCombat,
        HealerRescue,
        ThirdCombat,
        CollectSilver,
        CollectStone,
        BuildBarracks,
        HealHeroes,
        WorldMap,
        BeginQuest,
        EndQuest,
        BuildBlacksmith,
        AcceptMission,
        CompleteMission,
        EndTutorial,
        Spent50Gold,
        Number,
        Invalid
    };

    /// <summary>
    /// Bucket width for durations, and the base for the hurry-price and mission-duration bucket
    /// tables further down.
    /// </summary>
    private const int _defaultTimeRange = 60;
    /// <summary>
    /// Gold total that triggers the one-time Initial_Gold_Spent event; it is also the first
    /// milestone in _goldspentLimits.
    /// </summary>
    private const int _limitGoldSpent = 50;

    private const int _resourceRange = 500; // ranges used in resource calculation  (resources earned... etc)       
    /// <summary>
    /// For example a player level of 12 falls in the bucket "10 : 15".
    /// </summary>
    private const int _levelRange = 5; // ranges used in Level calculation

    private AnalyticsManager _owner;
    private StopWatch _sessionStopWatch;
    private StopWatch _mapStopWatch;
    private StopWatch _battleStopWatch;
    private StopWatch _villageStopWatch;
    private StopWatch _tutorialStopWatch;
    private StopWatch _currentStateStopWatch;

    /// <summary>
    /// Ascending milestones for the running gold total; crossing each one raises its three
    /// EventGoldSpent events. GetTotalGoldSpentLimitIndex depends on the list staying sorted.
    /// </summary>
    private int[] _goldspentLimits = { _limitGoldSpent, 100, 240, 650, 1050, 1600, 6400, 10000 };

    private bool _sessionStarted;
    /// <summary>
    /// Set from outside before a battle and read at battle start; it keeps its last value until set
    /// again.
    /// </summary>
    private BattleStartedBy _battleStartedBy;
    /// <summary>
    /// Running gold spent per category. It is null until InitAnalyticsData or the first
    /// UpdateGoldSpent creates it.
    /// </summary>
    private Dictionary<GoldSpentEvents, int> _goldSpent;
    /// <summary>
    /// Lets LogException report only the first exception; Init sets it back to true for every new
    /// session.
    /// </summary>
    private bool _isFirstException = true;

    public AnalyticsLogger()
    {
        _owner = AnalyticsManager.Instance;

        _sessionStopWatch = new StopWatch();
        _mapStopWatch = new StopWatch();
        _battleStopWatch = new StopWatch();
        _villageStopWatch = new StopWatch();
        _tutorialStopWatch = new StopWatch();
        _currentStateStopWatch = new StopWatch();

        // These hooks start and stop the map, village, battle and tutorial watches on game-state
        // changes, so state changes also produce the duration events.
        GameManager.Instance.EventOnEnterState += GameManagerOnEnterState;
        GameManager.Instance.EventOnExitState += GameManagerOnExitState;
    }

    /// <summary>
    /// Called from LogStartSession, so each session's durations begin from zero.
    /// </summary>
    public void Init()
    {
        _sessionStopWatch.Reset();
        _mapStopWatch.Reset();
        _battleStopWatch.Reset();
        _villageStopWatch.Reset();
        _tutorialStopWatch.Reset();
        _currentStateStopWatch.Reset();

        _isFirstException = true;
    }

    /// <summary>
    /// A null Analytics leaves the gold table untouched; a non-null one replaces it through
    /// InitGoldSpentData.
    /// </summary>
    public void InitAnalyticsData(Analytics analytics)
    {
        if (analytics != null)
        {
            InitGoldSpentData(analytics.goldSpent);
        }
    }

    /// <summary>
    /// Builds a fresh table and seeds it with the stored per-category totals, so milestones already
    /// crossed are not raised again after a reload. Note the renamed fields: truce feeds
    /// PeaceTreaty and training feeds TrainHero.
    /// </summary>
    private void InitGoldSpentData(Analytics.GoldSpent goldSpentData)
    {
        _goldSpent = new Dictionary<GoldSpentEvents, int>();

        if (goldSpentData != null)
        {
            UpdateGoldSpent(GoldSpentEvents.BuildingHurry, goldSpentData.buildingHurry);
            UpdateGoldSpent(GoldSpentEvents.BuildingPremium, goldSpentData.buildingPremium);
            UpdateGoldSpent(GoldSpentEvents.ResourceConversion, goldSpentData.resourceConversion);
            UpdateGoldSpent(GoldSpentEvents.Craft, goldSpentData.craft);
            UpdateGoldSpent(GoldSpentEvents.DailyRewardChest, goldSpentData.dailyRewardChest);
            UpdateGoldSpent(GoldSpentEvents.GearUpChest, goldSpentData.gearUpChest);
            UpdateGoldSpent(GoldSpentEvents.Heal, goldSpentData.heal);
            UpdateGoldSpent(GoldSpentEvents.HireBuilder, goldSpentData.hireBuilder);
            UpdateGoldSpent(GoldSpentEvents.Mercenary, goldSpentData.mercenary);
            UpdateGoldSpent(GoldSpentEvents.Other, goldSpentData.other);
            UpdateGoldSpent(GoldSpentEvents.PeaceTreaty, goldSpentData.truce);
            UpdateGoldSpent(GoldSpentEvents.Pet, goldSpentData.pet);
            UpdateGoldSpent(GoldSpentEvents.PowerUpChest, goldSpentData.powerUpChest);
            UpdateGoldSpent(GoldSpentEvents.ReloadHurry, goldSpentData.reloadHurry);
            UpdateGoldSpent(GoldSpentEvents.Research, goldSpentData.research);
            UpdateGoldSpent(GoldSpentEvents.ResearchHurry, goldSpentData.researchHurry);
            UpdateGoldSpent(GoldSpentEvents.StarterChest, goldSpentData.starterChest);
            UpdateGoldSpent(GoldSpentEvents.TrainHero, goldSpentData.training);
            UpdateGoldSpent(GoldSpentEvents.TrainHeroHurry, goldSpentData.trainingHurry);
            UpdateGoldSpent(GoldSpentEvents.Treasure, goldSpentData.treasure);
        }
    }

    /// <summary>
    /// Formats a time as a sign and a range bound: the bound is never below 60, and the sign is "-"
    /// when the whole-second time is under it. For example, with a bound of 60, a time of 45 gives
    /// "-60" and a time of 75 gives "+60".
    /// </summary>
    private string GetDefaultTimeRangeFormat(float time)
    {
        int range = TimeUtil.GetTimeRange(time, _defaultTimeRange);
        range = Math.Max(_defaultTimeRange, range);
        string signal = ((int)time) < range ? "-" : "+";
        return signal + range.ToString();
    }

    public void LogFirstPlay()
    {
        // The stored int defaults to 1, so a device with no value counts as a first play; any
        // non-zero value converts to true.
        bool isFirstPlay = Convert.ToBoolean(ValteRixPlayerPrefs.GetInt("FirstPlay", 1));
        if (!CentralCache.HasRealId() && isFirstPlay)
        {
            // The flag is cleared and saved before the event is sent, so First_Play goes out at
            // most once while the stored value lasts, and only for players without a real id.
            ValteRixPlayerPrefs.SetInt("FirstPlay", 0);
            ValteRixPlayerPrefs.Save();

            Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
            eventDictionary.Add("OS", SystemInfo.operatingSystem);
            eventDictionary.Add("Device", GetDevice());
            eventDictionary.Add("Connection", GetNetworkType());
            eventDictionary.Add("IP", Network.player.ipAddress);
            eventDictionary.Add("Language", (Application.systemLanguage.ToString()));
            _owner.LogEvent("First_Play", eventDictionary);
        }
    }

    public void LogStartSession()
    {
        // Guarded so that repeated start calls within a session neither reset the timers nor log a
        // second Start_Session.
        if (!_sessionStarted)
        {
            _sessionStarted = true;
            // Init resets every stopwatch and the first-exception flag before the session watch
            // starts.
            Init();
            _sessionStopWatch.Start();

            Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
            eventDictionary.Add("OS", SystemInfo.operatingSystem);
            eventDictionary.Add("Device", GetDevice());
            eventDictionary.Add("Connection", GetNetworkType());
            eventDictionary.Add("IP", Network.player.ipAddress);
            eventDictionary.Add("Language", (Application.systemLanguage.ToString()));
            _owner.LogEvent("Start_Session", eventDictionary);
        }
    }

    public void LogEndSession()
    {
        // Only the first end call after a start logs; later ones do nothing until LogStartSession
        // runs again.
        if (_sessionStarted)
        {
            _sessionStarted = false;
            _sessionStopWatch.Stop();

            var eventDictionary = _owner.CreateEventDictionary();
            // Each field is the most recent reading of its watch, bucketed in 60-unit steps; for
            // example 137 becomes "120 : 180".
            eventDictionary.Add("MapTime", GetValueRange(_mapStopWatch.LastDuration, AnalyticsLogger._defaultTimeRange));
            eventDictionary.Add("BattleTime", GetValueRange(_battleStopWatch.LastDuration, AnalyticsLogger._defaultTimeRange));
            eventDictionary.Add("VillageTime", GetValueRange(_villageStopWatch.LastDuration, AnalyticsLogger._defaultTimeRange));
            eventDictionary.Add("TotalTime", GetValueRange(_sessionStopWatch.LastDuration, AnalyticsLogger._defaultTimeRange));
            _owner.LogEvent("End_Session", eventDictionary);
        }
    }

    public void LogRegister()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Id_for_Ads", GetAdsID());
        _owner.LogEvent("Register", eventDictionary);
    }

    public void LogGameCenterRegister()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        _owner.LogEvent("GameCenter_Register", eventDictionary);
    }

    public void LogABTestVersions()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("DailyRewardVersion", CentralCache.info.dailyRewardVersion.ToString());
        _owner.LogEvent("ABTest_Versions", eventDictionary);
    }

    public void LogAccountConflict(string conflictType)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", conflictType);
        _owner.LogEvent("AccountConflict", eventDictionary);
    }

    #region Timer
    /// <summary>
    /// The manual Start/Stop pairs below drive the same watches as the GameManager hooks, so mixing
    /// the two affects the same readings.
    /// </summary>
    public void StartWorldMapTimer()
    {
        _mapStopWatch.Start();
    }

    public void StopWorldMapTimer()
    {
        _mapStopWatch.Stop();
    }
    /// <summary>
    /// Also called by GameManagerOnExitState whenever the world map is left.
    /// </summary>
    public void LogWorldMapTimer()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Duration", GetValueRange(_mapStopWatch.LastDuration, AnalyticsLogger._defaultTimeRange));
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("WorldMap_Session_Duration", eventDictionary);
    }

    public void StartHomeCastleTimer()
    {
        _villageStopWatch.Start();
    }

    public void StopHomeCastleTimer()
    {
        _villageStopWatch.Stop();
    }

    /// <summary>
    /// Called by the exit hook only when the home castle is left for the world map.
    /// </summary>
    public void LogHomeCastleTimer()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Duration", GetValueRange(_villageStopWatch.LastDuration, AnalyticsLogger._defaultTimeRange));
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("HomeCastle_Session_Duration", eventDictionary);
    }

    public void StartBattleTimer()
    {
        _battleStopWatch.Start();
    }

    public void StopBattleTimer()
    {
        _battleStopWatch.Stop();
    }

    /// <summary>
    /// Not called by the state hooks, because it needs the game mode; the battle exit hook only
    /// stops the watch.
    /// </summary>
    public void LogBattleTimer(IngameMode gameMode)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", gameMode.ToString());
        eventDictionary.Add("Duration", GetValueRange(_battleStopWatch.LastDuration, AnalyticsLogger._defaultTimeRange));
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Battle_Session_Duration", eventDictionary);
    }
    #endregion

    #region QuestEvents
    /// <summary>
    /// Logs the start level.
    /// </summary>
    public void StartLevel(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModeController modeController)
    {
        // Each branch sends a fixed set of events in order: the match event, then the team,
        // helpers and one event per hero. Modes not listed send nothing.
        switch (modeDescriptor.mode)
        {
            // PvP.
            case IngameMode.PVP:
            case IngameMode.PVPCastle:
                // Both PvP modes log only when the controller is a castle controller; any other
                // controller produces no start events at all.
                if (modeController is IngameModePVPCastle)
                {
                    LogPVPCastleStart(teamInfo, modeDescriptor, modeController as IngameModePVPCastle);
                    LogPVPTeamStart(teamInfo, modeDescriptor._id);
                    LogPVPHelperStart(teamInfo, modeDescriptor._id);
                    LogPVPHeroStart(teamInfo);
                }
                break;
            // Quest.
            case IngameMode.HackAndSlash:
            case IngameMode.Defense:
            case IngameMode.Carry:
            case IngameMode.Escort:
            case IngameMode.Boss:
                // Quest events go through the tutorial-state check, so they are prefixed while the
                // main tutorial is at Map2.
                LogQuestStart(teamInfo, modeDescriptor);
                LogQuestTeamStart(teamInfo, modeDescriptor._id);
                LogQuestHelperStart(teamInfo, modeDescriptor._id);
                LogQuestHeroStart(teamInfo);
                break;
            // Tutorial.
            case IngameMode.TutorialBattle:
                LogTutorialIntroQuestStart();
                break;
        }
    }

    private void LogTutorialIntroQuestStart()
    {
        _owner.LogEvent("TutorialIntroQuestStart");
    }

    /// <summary>
    /// teamInfo is not read here; the level ratio uses the cached team instead.
    /// </summary>
    private void LogQuestStart(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("QuestID", modeDescriptor._id);
        eventDictionary.Add("Level_Ratio", GetTeamLevelRatio(modeDescriptor.level));
        eventDictionary.Add("Area", modeDescriptor.stage.ToString());
        eventDictionary.Add("Type", modeDescriptor.mode.ToString());
        eventDictionary.Add("Started_by", _battleStartedBy.ToString());
        ConditionalTutorialLogEvent(TutorialType.Main, MainTutorialType.Map2, "QuestStart", eventDictionary);
    }

    private void LogQuestTeamStart(TeamInformation teamInfo, string questId)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("QuestID", questId);
        InsertTeamParameters(ref eventDictionary, teamInfo);
        ConditionalTutorialLogEvent(TutorialType.Main, MainTutorialType.Map2, "QuestTeamStart", eventDictionary);
    }

    private void LogQuestHelperStart(TeamInformation teamInfo, string questId)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("QuestID", questId);
        InsertHelperParameters(ref eventDictionary, teamInfo);
        ConditionalTutorialLogEvent(TutorialType.Main, MainTutorialType.Map2, "QuestHelperStart", eventDictionary);
    }

    private void LogQuestHeroStart(TeamInformation teamInfo)
    {
        // One event per filled hero slot; empty (null) slots are skipped.
        foreach (CharInformation hero in teamInfo.chars)
        {
            if (hero != null)
            {
                Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
                eventDictionary.Add("Hero", hero.charType.ToString());
                ConditionalTutorialLogEvent(TutorialType.Main, MainTutorialType.Map2, "QuestHeroStart", eventDictionary);
            }
        }
    }

    /// <summary>
    /// Logs the start level.
    /// </summary>
    /// <param name="teamInfo">Team info.</param>
    /// <param name="modeDescriptor">Mode descriptor.</param>
    private void LogPVPCastleStart(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModePVPCastle modeControllerPVP)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("TargetID", modeDescriptor._id);
        eventDictionary.Add("Level_Ratio", GetTeamLevelRatio(modeDescriptor.level));
        eventDictionary.Add("Started_by", _battleStartedBy.ToString());

        // The descriptor must really be a castle descriptor; otherwise this cast throws and no
        // PVPStart is sent.
        var descriptor = (IngameModePVPCastleDescriptor)modeDescriptor;
        // Bombard is true when the gate starts below full health, for example a gate at 800 of
        // 1000.
        bool bombard = descriptor.gateHp < descriptor.totalHp;
        eventDictionary.Add("Bombard", bombard.ToString());
        _owner.LogEvent("PVPStart", eventDictionary);
    }

    private void LogPVPTeamStart(TeamInformation teamInfo, string targetId)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("TargetID", targetId);
        InsertTeamParameters(ref eventDictionary, teamInfo);
        _owner.LogEvent("PVPTeamStart", eventDictionary);
    }

    private void LogPVPHelperStart(TeamInformation teamInfo, string targetId)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("TargetID", targetId);
        InsertHelperParameters(ref eventDictionary, teamInfo);
        _owner.LogEvent("PVPHelperStart", eventDictionary);
    }

    private void LogPVPHeroStart(TeamInformation teamInfo)
    {
        foreach (CharInformation hero in teamInfo.chars)
        {
            if (hero != null)
            {
                Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
                eventDictionary.Add("Hero", hero.charType.ToString());
                _owner.LogEvent("PVPHeroStart", eventDictionary);
            }
        }
    }

    /// <summary>
    /// Ends the level.
    /// </summary>
    /// <param name="teamInfo">Team info.</param>
    /// <param name="modeDescriptor">Mode descriptor.</param>
    /// <param name="modeController">Mode controller.</param>
    /// <param name="deaths">Deaths.</param>
    /// <param name="reviveCount">Revive count.</param>
    public void EndQuestLevel(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModeController modeController, List<CharType> deaths, int reviveCount)
    {
        // Tutorial battles get their own single result event instead of the quest end pair.
        if (modeDescriptor.mode != IngameMode.TutorialBattle)
        {
            LogQuestEnd(teamInfo, modeDescriptor, modeController);
            LogQuestTeamEnd(teamInfo, modeDescriptor, modeController, deaths, reviveCount);
        }
        else
        {
            LogTutorialIntroQuestEnd(modeController);
        }
    }

    public void EndPVPLevel(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModeController modeController, PVPXPAward xpAward, List<CharType> deaths, int reviveCount)
    {
        // Without an XP award only the team end event is sent, since PVPEnd reads its rewards from
        // the award.
        if (xpAward != null)
        {
            LogPVPEnd(teamInfo, modeDescriptor, modeController, xpAward);
        }
        LogPVPTeamEnd(teamInfo, modeDescriptor, modeController, deaths, reviveCount);
    }

    private void LogTutorialIntroQuestEnd(IngameModeController modeController)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Result", modeController.IsVictorious() ? "Victory" : "Defeat");
        _owner.LogEvent("TutorialIntroQuestEnd", eventDictionary);
    }

    private void LogQuestEnd(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModeController modeController)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("QuestID", modeDescriptor._id);
        eventDictionary.Add("Level_Ratio", GetTeamLevelRatio(modeDescriptor.level));
        // Rewards use 500-wide buckets, for example 1234 silver becomes "1000 : 1500".
        eventDictionary.Add("Reward_Silver", GetValueRange(modeController.SilverLoot, _resourceRange).ToString());
        eventDictionary.Add("Reward_Stone", GetValueRange(modeController.StoneLoot, _resourceRange).ToString());

        // Loot fields are added only for real loot; without it the event has no Loot_Type or
        // Loot_Amount keys.
        if (modeDescriptor.loot != null && modeDescriptor.loot.Item != SurpriseItem.Invalid)
        {
            eventDictionary.Add("Loot_Type", modeDescriptor.loot.Item.ToString());

            // Used when the loot has no description to value it.
            string itemRange = "1";
            if (modeDescriptor.loot.desc != null)
            {
                // The loot value is rounded up and bucketed against a fixed table, for example
                // 5000 falls between 3200 and 9000, giving "3200 : 9000".
                itemRange = GetValueRange(
                    Mathf.CeilToInt(modeDescriptor.loot.desc.value),
                    new int[] { 0, 160, 400, 1200, 3200, 9000, 18000, 42000, 72000, 110000, 160000, 999999 });
            }
            eventDictionary.Add("Loot_Amount", itemRange.ToString());
        }
        eventDictionary.Add("Result", modeController.IsVictorious() ? "Victory" : "Defeat");
        eventDictionary.Add("Abandon", GetAbandonBattle(modeController).ToString());

        ConditionalTutorialLogEvent(TutorialType.Main, MainTutorialType.Map2, "QuestEnd", eventDictionary);
    }

    private void LogQuestTeamEnd(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModeController modeController, List<CharType> deaths, int reviveCount)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("QuestID", modeDescriptor._id);
        eventDictionary.Add("Level_Ratio", GetTeamLevelRatio(modeDescriptor.level));
        InsertTeamParameters(ref eventDictionary, teamInfo);
        // Counts every entry in deaths, so a hero listed twice counts twice.
        eventDictionary.Add("Total_Heroes_Death", deaths.Count.ToString());
        eventDictionary.Add("Heroes_Revived", reviveCount.ToString());
        eventDictionary.Add("Result", modeController.IsVictorious() ? "Victory" : "Defeat");
        eventDictionary.Add("Abandon", GetAbandonBattle(modeController).ToString());
        ConditionalTutorialLogEvent(TutorialType.Main, MainTutorialType.Map2, "QuestTeamEnd", eventDictionary);
    }

    private void LogPVPEnd(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModeController modeController,
        PVPXPAward xpAward)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("TargetID", modeDescriptor._id);
        eventDictionary.Add("Level_Ratio", GetTeamLevelRatio(modeDescriptor.level));
        eventDictionary.Add("Reward_Silver", GetValueRange(xpAward.collectedResources.silver, _resourceRange));
        eventDictionary.Add("Reward_Stone", GetValueRange(xpAward.collectedResources.stone, _resourceRange));
        // Honor uses 4-wide buckets, for example 10 becomes "8 : 12".
        eventDictionary.Add("Reward_Honor", GetValueRange(xpAward.gainedHonor.TotalHonor, 4));
        // The PvP result is the victory grade reported by the controller rather than a plain win
        // or loss.
        eventDictionary.Add("Result", GetVictoryType(modeController.GetVictoryType()));
        eventDictionary.Add("Abandon", GetAbandonBattle(modeController).ToString());

        _owner.LogEvent("PVPEnd", eventDictionary);
    }

    private void LogPVPTeamEnd(TeamInformation teamInfo, IngameModeDescriptor modeDescriptor, IngameModeController modeController, List<CharType> deaths, int reviveCount)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("TargetID", modeDescriptor._id);
        eventDictionary.Add("Level_Ratio", GetTeamLevelRatio(modeDescriptor.level));
        InsertTeamParameters(ref eventDictionary, teamInfo);
        eventDictionary.Add("Total_Heroes_Death", deaths.Count.ToString());
        eventDictionary.Add("Heroes_Revived", reviveCount.ToString());
        eventDictionary.Add("Result", GetVictoryType(modeController.GetVictoryType()));
        eventDictionary.Add("Abandon", GetAbandonBattle(modeController).ToString());
        _owner.LogEvent("PVPTeamEnd", eventDictionary);
    }
    #endregion

    #region Common

    /// <summary>
    /// The value persists across battles until set again, so callers set it before each battle
    /// start.
    /// </summary>
    public void SetBattleStartParameters(BattleStartedBy startedBy)
    {
        _battleStartedBy = startedBy;
    }

    /// <summary>
    /// Missing helpers are written as "None" so every helper event has the same four keys.
    /// </summary>
    private void InsertHelperParameters(ref Dictionary<string, string> dict, TeamInformation teamInfo)
    {
        if (teamInfo.mercenary != null)
        {
            dict.Add("Mercenary", teamInfo.mercenary.charType.ToString());
            dict.Add("Mercenary_Lvl", GetValueRange(teamInfo.mercenary.level, _levelRange));
        }
        else
        {
            dict.Add("Mercenary", "None");
            dict.Add("Mercenary_Lvl", "None");
        }

        // A pet whose type is Invalid counts as no pet.
        if (teamInfo.pet != null && teamInfo.pet.petType != PetType.Invalid)
        {
            dict.Add("Pet", teamInfo.pet.petType.ToString());
            dict.Add("Pet_Lvl", GetValueRange(teamInfo.pet.level, _levelRange));
        }
        else
        {
            dict.Add("Pet", "None");
            dict.Add("Pet_Lvl", "None");
        }
    }

    /// <summary>
    /// Names are sorted before joining, so the same heroes in any slot order give the same Team
    /// string, for example "Archer, Knight". An empty team gives an empty string.
    /// </summary>
    private void InsertTeamParameters(ref Dictionary<string, string> dict, TeamInformation teamInfo)
    {
        List<string> heroesName = new List<string>();
        foreach (CharInformation hero in teamInfo.chars)
        {
            if (hero != null)
                heroesName.Add(hero.charType.ToString());
        }
        heroesName.Sort();

        string heroTeam = string.Empty;
        for (int i = 0; i < heroesName.Count; ++i)
        {
            heroTeam += heroesName[i];
            if (i < heroesName.Count - 1) heroTeam += ", ";
        }
        dict.Add("Team", heroTeam);
    }

    /// <summary>
    /// Maps the controller's integer grade to a label; any value outside the three victory grades,
    /// DEFEAT included, reads as "Defeat".
    /// </summary>
    private string GetVictoryType(int victoryLevel)
    {
        switch (victoryLevel)
        {
            case (int)PVPXPAward.VictoryType.VICTORY_1K:
                return "Victory_1K";
            case (int)PVPXPAward.VictoryType.VICTORY_2K:
                return "Victory_2K";
            case (int)PVPXPAward.VictoryType.VICTORY_FULL:
                return "Victory_Full";
            case (int)PVPXPAward.VictoryType.DEFEAT:
            default:
                return "Defeat";
        }
    }

    /// <summary>
    /// Both surrender outcomes count as abandoning, whichever side the surrender favoured.
    /// </summary>
    private bool GetAbandonBattle(IngameModeController modeController)
    {
        return modeController.GetOutcome() == QuestOutcome.SurrenderDefeat || modeController.GetOutcome() == QuestOutcome.SurrenderVictory;
    }
    #endregion

    #region TeamLevel
    /// <summary>
    /// Averages the levels of the cached team's filled slots. For example levels 10, 12 and 15 give
    /// 37 / 3 = 12.33, which rounds to 12.
    /// </summary>
    private int GetTeamLevel()
    {
        CharInformation[] team = CacheTeamInfo.GetTeamInformation().chars;
        int sumLvl = 0;
        int heroes = 0;

        foreach (CharInformation hero in team)
        {
            if (hero != null)
            {
                sumLvl += hero.level;
                heroes++;
            }
        }

        // The divisor is kept between 1 and 3, so an empty team divides 0 by 1; the final Max then
        // turns that 0 into 1, which also keeps the ratio below from dividing by zero.
        heroes = Mathf.Clamp(heroes, 1, 3);
        return Mathf.Max(1, Mathf.RoundToInt(((float)sumLvl) / ((float)heroes)));
    }

    /// <summary>
    /// The mode's level divided by the team level, bucketed in steps of 0.15. For example a level
    /// 15 quest against a level 12 team gives 1.25, which falls in the bucket starting near 1.2.
    /// </summary>
    private string GetTeamLevelRatio(int level)
    {
        float teamLevel = GetTeamLevel();
        float modeLevel = level;
        return GetValueRange((modeLevel / teamLevel), 0.15f);
    }
    #endregion

    #region BazaarEvents

    public void LogEnterShop()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();

        _owner.LogEvent("Enter_Shop", eventDictionary);
    }

    public void LogEnterPopupMoneyConvert()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();

        _owner.LogEvent("Enter_Popup_Money_Converter", eventDictionary);
    }

    public void LogPopupMoneyConvert(Currency currency, FlowEvent flowEvent, int price)
    {
        // Only a completed conversion counts as gold spent; Close and Enter only log the flow.
        if (flowEvent == FlowEvent.Convert)
        {
            LogGoldSpent(GoldSpentEvents.ResourceConversion, price);
        }

        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Desired_Item", currency.ToString());
        eventDictionary.Add("Flow", flowEvent.ToString());
        _owner.LogEvent("PopupMoneyConvert", eventDictionary);
    }

    public void LogEnterPopupShop()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        _owner.LogEvent("Enter_Popup_Shop", eventDictionary);
    }

    public void LogPopupEnterShop(GoldSpentEvents itemToBuy, FlowEvent flowEvent)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Desired_Item", itemToBuy.ToString());
        eventDictionary.Add("Flow", flowEvent.ToString());
        _owner.LogEvent("PopupEnterShop", eventDictionary);
    }

    public void LogIAP(int index)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        // The store index is zero-based, so index 0 is reported as "InApp1".
        eventDictionary.Add("GoldBundle", "InApp" + (index + 1));
        _owner.LogEvent("IAP", eventDictionary);
    }

    public void LogIAPConversion(Currency currency, int cost)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", currency.ToString());
        // Costs are capped at 150 and bucketed by 10, so a cost of 200 reports "150 : 160".
        eventDictionary.Add("Conversion", GetValueRangeWithLimit(cost, 10, 150));
        _owner.LogEvent("IAPConversion", eventDictionary);
    }
    #endregion

    #region MiscEvents

    public void LogPlayerLevelUp(int level)
    {
        // Holds the last level bucket that was logged, so one event is sent per bucket rather than
        // per level.
        string lastLevelRange = ValteRixPlayerPrefs.GetString("PlayerLevelRange", string.Empty);
        string levelRange = GetValueRange(level, _levelRange);

        if (lastLevelRange.Contains(levelRange) == false)
        {
            ValteRixPlayerPrefs.GetString("PlayerLevelRange", levelRange);

            var eventDictionary = _owner.CreateEventDictionary();
            // The bucket becomes part of the event name, for example level 12 gives "10 : 15" and
            // the name "Player_Level_10_15".
            _owner.LogEvent("Player_Level_" + levelRange.Replace(":", "_").Replace(" ", string.Empty), eventDictionary);

            // Stored after logging, so the next level in the same bucket is skipped.
            ValteRixPlayerPrefs.SetString("PlayerLevelRange", levelRange);
        }
    }

    public void LogBuildingLevelUp(BuildingType building, int floor, int level)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Level", level.ToString());
        // Each building and floor gets its own event name, for example "Building_Keep_F1" with the
        // level as a field.
        _owner.LogEvent("Building_" + building.ToString() + "_F" + floor, eventDictionary);
    }

    public void LogItemSell(int totalItemsSold)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Amount", totalItemsSold.ToString());
        _owner.LogEvent("Item_Sell", eventDictionary);
    }

    public void LogItemCraft(CraftCost craftType, int price, CharInformation charInfo, CraftedItems[] craftedItems)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        // One summary event for the batch, for example "3_Gold" for three gold crafts.
        eventDictionary.Add("Amount", craftedItems.Length.ToString() + "_" + craftType.ToString());
        _owner.LogEvent("Item_Multi_Craft", eventDictionary);

        // price is treated as a per-item cost: gold spending is recorded once per crafted item, so
        // three items at 20 gold add 60 to the totals and may cross milestones partway through.
        foreach (CraftedItems item in craftedItems)
        {
            if (craftType == CraftCost.Gold)
            {
                LogGoldSpent(GoldSpentEvents.Craft, price);
            }
            var itemEventDict = _owner.CreateEventDictionary();

            if (craftType == CraftCost.Gold)
            {
                itemEventDict.Add("Price_Gold", GetValueRange(price, 4));
            }
            else
            {
                // Silver prices use a fixed table; for example 300 falls between 250 and 400.
                itemEventDict.Add("Price_Silver", GetValueRange(price, new int[] { 1, 100, 250, 400, 550, 700, 1175, 1650, 2025, 2400, 3400, 4400, 5100, 5800, 6600, 7400, 8300, 9200, 10100, 11000 }));
            }

            itemEventDict.Add("Category", item.item.slot.ToString());
            itemEventDict.Add("Category_Lvl", GetValueRange(item.item.level, _levelRange));
            itemEventDict.Add("Hero", charInfo.charType.ToString());
            itemEventDict.Add("Hero_Lvl", GetValueRange(charInfo.level, _levelRange));
            itemEventDict.Add("Item_rarity", item.item.rarity.ToString());

            _owner.LogEvent("Item_Craft", itemEventDict);
        }
    }

    public void LogBlackSmithSession(int[] teamGoldCraftCount, int[] teamSilverCraftCount, int[] goldCraftCount, int[] silverCraftCount, int totalGoldCost, int totalSilverCost)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();

        int teamGoldCountTotal = 0;
        int teamSilverCountTotal = 0;
        TeamInformation teamInfo = CacheTeamInfo.GetTeamInformation();

        // i counts only real heroes, so the team count arrays must line up with the filled,
        // player-type hero slots in order, not with the raw slot positions.
        int i = 0;
        foreach (CharInformation hero in teamInfo.chars)
        {
            if (hero != null && hero.charType != CharType.NotPlayerType)
            {
                eventDictionary.Add("Hero_" + hero.charType + "_Lvl", GetValueRange(hero.level, _levelRange));

                teamGoldCountTotal += teamGoldCraftCount[i];
                teamSilverCountTotal += teamSilverCraftCount[i++];
            }
        }

        eventDictionary.Add("Total_Gold_Crafts", teamGoldCountTotal.ToString());
        eventDictionary.Add("Total_Silver_Crafts", teamSilverCountTotal.ToString());
        // Both totals share one bucket table; for example 120 spent gives "100 : 150".
        eventDictionary.Add("Total_Silver_Spent", GetValueRange(totalSilverCost, new int[] { 1, 10, 20, _limitGoldSpent, 100, 150, 200, 250, 300, 350, 400, _resourceRange, 1000, 1600, 99999 }));
        eventDictionary.Add("Total_Gold_Spent", GetValueRange(totalGoldCost, new int[] { 1, 10, 20, _limitGoldSpent, 100, 150, 200, 250, 300, 350, 400, _resourceRange, 1000, 1600, 99999 }));

        _owner.LogEvent("Blacksmith_Session", eventDictionary);

        // A second event with the same name carries per-slot totals. The slot count arrays need at
        // least EquipSlot.Number entries.
        eventDictionary = _owner.CreateEventDictionary();
        for (int j = 0; j < (int)EquipSlot.Number; ++j)
        {
            eventDictionary.Add("Total_" + (EquipSlot)j + "_Silver_Crafts", silverCraftCount[j].ToString());
            eventDictionary.Add("Total_" + (EquipSlot)j + "_Gold_Crafts", goldCraftCount[j].ToString());
        }

        _owner.LogEvent("Blacksmith_Session", eventDictionary);
    }

    public void LogTutorialComplete()
    {
        // Stops the watch started on entering the tutorial battle state; unlike the others, this
        // event reads Duration rather than LastDuration.
        _tutorialStopWatch.Stop();
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Duration", GetValueRange(_tutorialStopWatch.Duration, AnalyticsLogger._defaultTimeRange));
        _owner.LogEvent("Tutorial_Complete", eventDictionary);
    }

    public void LogGoldSpent(GoldSpentEvents spentEvent, int cost)
    {
        // Invalid comes back from ConvertToGoldSpentType for assets with no category, so those
        // purchases are left out of both the milestone table and the one-time counter.
        if (spentEvent != GoldSpentEvents.Invalid && spentEvent != GoldSpentEvents.Number)
        {
            LogTotalGoldSpent(spentEvent, cost);
            LogInitialGoldSpent(spentEvent, cost);
        }
    }

    public void LogTotalGoldSpent(GoldSpentEvents spentEvent, int cost)
    {
        // Comparing the milestone index before and after the update gives how many milestones this
        // single spend crossed.
        int previousLimitIdx = GetTotalGoldSpentLimitIndex();
        UpdateGoldSpent(spentEvent, cost);
        int currentLimitIdx = GetTotalGoldSpentLimitIndex();
        // For example a total of 40 followed by a 70-gold spend gives 110: the index moves from 0
        // (below 50) to 2 (below 240), so the events for 50 and 100 are sent.
        int limitCount = currentLimitIdx - previousLimitIdx;

        if (limitCount > 0)
        {
            for (int i = 0; i < limitCount; ++i)
            {
                // Milestones are sent from the lowest crossed upward, and each one gets its own
                // three events.
                int goldSpentLimit = _goldspentLimits[previousLimitIdx + i];

                Dictionary<string, string> dict = _owner.CreateEventDictionary();
                // The categories are split across three events, A, B and C; each event holds one
                // category share per key.
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.Heal, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.TrainHero, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.TrainHeroHurry, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.ReloadHurry, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.BuildingHurry, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.BuildingPremium, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.Research, goldSpentLimit, ref dict);

                string eventName = "EventGoldSpent" + goldSpentLimit.ToString() + "A";
                _owner.LogEvent(eventName, dict);

                dict = _owner.CreateEventDictionary();
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.ResourceConversion, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.PeaceTreaty, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.Mercenary, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.Pet, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.Other, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.HireBuilder, goldSpentLimit, ref dict);

                eventName = "EventGoldSpent" + goldSpentLimit.ToString() + "B";
                _owner.LogEvent(eventName, dict);

                dict = _owner.CreateEventDictionary();
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.Craft, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.DailyRewardChest, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.GearUpChest, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.PowerUpChest, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.StarterChest, goldSpentLimit, ref dict);
                AddGoldSpentRatioToDict(spentEvent, GoldSpentEvents.Treasure, goldSpentLimit, ref dict);

                eventName = "EventGoldSpent" + goldSpentLimit.ToString() + "C";
                _owner.LogEvent(eventName, dict);
            }
        }
    }

    /// <summary>
    /// Adds one category's bucketed share of the given milestone, keyed by the category name.
    /// </summary>
    private void AddGoldSpentRatioToDict(GoldSpentEvents lastSpentEvent, GoldSpentEvents spentCategory, int goldSpentLimit, ref Dictionary<string, string> dict)
    {
        KeyValuePair<string, string> item = GetGoldSpentRatio(lastSpentEvent, spentCategory, goldSpentLimit);
        dict.Add(item.Key, item.Value);
    }

    private KeyValuePair<string, string> GetGoldSpentRatio(GoldSpentEvents lastSpentEvent, GoldSpentEvents spentCategory, int goldSpentLimit)
    {
        float ratio = 0;
        int totalGoldSpent = GetTotalGoldSpent();
        // For the category just charged, the part of the total above the milestone is taken off,
        // so the share reflects the moment the milestone was crossed. Other categories did not
        // change in this spend and use their full totals.
        if (lastSpentEvent == spentCategory && totalGoldSpent > goldSpentLimit)
        {
            int diff = totalGoldSpent - goldSpentLimit;

            int goldSpentCat = 0;
            _goldSpent.TryGetValue(spentCategory, out goldSpentCat);

            // Worked case: Heal held 10, then a 70-gold heal makes Heal 80 and the total 110. At
            // milestone 50 the overshoot is 60, so Heal counts 20, which is 40%; at milestone 100
            // the overshoot is 10, so Heal counts 70, which is 70%.
            goldSpentCat -= diff;
            ratio = (float)goldSpentCat / (float)goldSpentLimit;
        }
        else
        {
            int goldSpentCat = 0;
            _goldSpent.TryGetValue(spentCategory, out goldSpentCat);

            ratio = (float)goldSpentCat / (float)goldSpentLimit;
        }

        // Converted to a percent and held within 0 to 100, so a category that alone exceeds the
        // milestone still reads 100.
        ratio = Mathf.Clamp(ratio * 100, 0, 100);

        // Bucketed in tens, so 40 gives "40 : 50" and 100 gives "90 : 100".
        string ratioStr = GetValueRange(ratio, new float[] { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 });

        KeyValuePair<string, string> item = new KeyValuePair<string, string>(spentCategory.ToString(), ratioStr);
        return item;
    }

    /// <summary>
    /// Returns the index of the first limit the total has not yet reached. Once the total reaches
    /// or passes the last limit, no entry matches and the index is the number of limits.
    /// </summary>
    private int GetTotalGoldSpentLimitIndex()
    {
        // Example: a total of 650 is not below 650 but is below 1050, so the index is 4; a total
        // of 10000 or more leaves it at 8.
        int index = _goldspentLimits.Length;
        int totalGoldSpent = GetTotalGoldSpent();
        for (int i = 0; i < _goldspentLimits.Length; ++i)
        {
            if (totalGoldSpent < _goldspentLimits[i])
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Adds cost to the category, creating the table and the entry as needed; a negative cost
    /// lowers the total.
    /// </summary>
    private void UpdateGoldSpent(GoldSpentEvents spentEvent, int cost)
    {
        if (_goldSpent == null)
        {
            _goldSpent = new Dictionary<GoldSpentEvents, int>();
        }

        if (_goldSpent.ContainsKey(spentEvent))
        {
            _goldSpent[spentEvent] += cost;
        }
        else
        {
            _goldSpent.Add(spentEvent, cost);
        }
    }

    /// <summary>
    /// Sums every category in the table. Before the table exists the total is 0.
    /// </summary>
    private int GetTotalGoldSpent()
    {
        int totalGoldSpent = 0;
        if (_goldSpent == null)
        {
            return totalGoldSpent;
        }
        foreach (KeyValuePair<GoldSpentEvents, int> pair in _goldSpent)
        {
            totalGoldSpent += pair.Value;
        }
        return totalGoldSpent;
    }

    /// <summary>
    /// Logs the total gold spent at 50 gold
    /// </summary>
    /// <param name="spentEvent">Spent event.</param>
    /// <param name="cost">Cost.</param>
    public void LogInitialGoldSpent(GoldSpentEvents spentEvent, int cost)
    {
        // A stored flag makes Initial_Gold_Spent a once-per-install event, independent of the
        // in-memory table.
        bool alreadyLogged = ValteRixPlayerPrefs.GetInt("GoldSpentLogged", 0) == 1 ? true : false;
        if (alreadyLogged) // Only log this event once.
        {
            return;
        }

        string category = "GoldSpentEvent_" + spentEvent.ToString();
        // These per-category and total counters live in player prefs and grow on their own, not
        // from _goldSpent.
        int goldSpentCat = ValteRixPlayerPrefs.GetInt(category, 0) + cost;
        ValteRixPlayerPrefs.SetInt(category, goldSpentCat);

        int goldSpent = ValteRixPlayerPrefs.GetInt("TotalGoldSpent", 0) + cost;
        ValteRixPlayerPrefs.SetInt("TotalGoldSpent", goldSpent);

        // For example, 30 gold on Heal and then 25 on Pet gives 55, which fires the event with
        // Player_Spents "Heal-Pet-".
        if (goldSpent >= _limitGoldSpent)
        {
            Dictionary<string, string> dict = _owner.CreateEventDictionary();

            string playerSpents = string.Empty;
            // Categories are listed in enum order, not spend order, and each is followed by "-".
            for (int i = 0; i < (int)GoldSpentEvents.Number; i++)
            {
                string key = "GoldSpentEvent_" + ((GoldSpentEvents)i).ToString();
                goldSpentCat = ValteRixPlayerPrefs.GetInt(key, 0);
                if (goldSpentCat > 0)
                {
                    playerSpents += ((GoldSpentEvents)i).ToString() + "-";
                }
            }

            dict.Add("Player_Spents", playerSpents);
            dict.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
            _owner.LogEvent("Initial_Gold_Spent", dict);

            ValteRixPlayerPrefs.SetInt("GoldSpentLogged", 1);
        }

        // Saves on every call, so the counters persist even when the threshold is not reached.
        ValteRixPlayerPrefs.Save();
    }

    public void LogBazaarPurchase(BazaarAsset type, Price price)
    {
        // Starter chests are routed to their own event and spend category and are not reported as
        // a Bazaar_Purchase.
        if (type == BazaarAsset.StarterChest)
        {
            LogStarterChestPurchase(price);
            return;
        }

        // Only gold prices count toward spending; other currencies log the purchase alone.
        if (price.currency == Currency.Gold)
        {
            LogGoldSpent(ConvertToGoldSpentType(type), price.amount);
        }

        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Item", type.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Bazaar_Purchase", eventDictionary);
    }

    private void LogStarterChestPurchase(Price price)
    {
        if (price.currency == Currency.Gold)
        {
            LogGoldSpent(GoldSpentEvents.StarterChest, price.amount);
        }

        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Starter_Chest_Purchase", eventDictionary);
    }

    public void LogDailyPurchase(Price price)
    {
        if (price.currency == Currency.Gold)
        {
            LogGoldSpent(GoldSpentEvents.DailyRewardChest, price.amount);
        }

        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Daily_Purchase", eventDictionary);
    }

    public void LogResourcesCollected(Currency currency, int amount, int storageLimit)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", currency.ToString());
        eventDictionary.Add("Amount", GetValueRange(amount, new int[] { 0, 300, 600, 1400, 3300, 7200, 13200, 26100, 44400, 69000, 100800 }));
        eventDictionary.Add("Collector_Storage", GetValueRange(storageLimit, new int[] { 0, 300, 600, 1400, 3300, 7200, 13200, 26100, 44400, 69000, 100800 }));
        _owner.LogEvent("Resources_Collected", eventDictionary);
    }

    public void LogBuildStart(BuildingType type, int floor, int level)
    {
        // Floor and level arrive zero-based and are shifted by one for the building event name and
        // level field; Build_Start itself reports the unshifted level.
        LogBuildingLevelUp(type, floor + 1, level + 1);

        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", type.ToString());
        eventDictionary.Add("Level", level.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Build_Start", eventDictionary);
    }

    public void LogBuildHurry(BuildingType type, int floor, int level, int price)
    {
        LogGoldSpent(GoldSpentEvents.BuildingHurry, price);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", type.ToString());
        eventDictionary.Add("Level", level.ToString());
        // Price buckets derived from 60: 1, 10, 60, 180, 240, 360, 480, 720, 960, 1200, 1440,
        // 10000, so a price of 200 reports "180 : 240".
        eventDictionary.Add("Price", GetValueRange(price, new int[] { 1, 10, _defaultTimeRange, 3*_defaultTimeRange, 4*_defaultTimeRange, 6*_defaultTimeRange, 8*_defaultTimeRange, 12*_defaultTimeRange, 16*_defaultTimeRange, 20*_defaultTimeRange, 24*_defaultTimeRange, 10000 }));
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Build_Hurry", eventDictionary);
    }

    public void LogBuildPremium(BuildingType type, int floor, int level, int price)
    {
        LogBuildingLevelUp(type, floor + 1, level + 1);
        LogGoldSpent(GoldSpentEvents.BuildingPremium, price);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", type.ToString());
        eventDictionary.Add("Level", level.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Build_Premium", eventDictionary);
    }

    public void LogResearchStart(WarmasterResearch type, int level)
    {
        // The price is not passed in: it is read from the research's next level in the tables, and
        // only counted when that price is in gold.
        ResearchBasicInfo researchInfo = CacheHomeCastle.GetResearchBasicInfo(type);
        var research = TBTable.Info.WarmasterResearches.GetResearchNextLvl(researchInfo.schemaResearch.current);
        Price price = research.GetUpgradePrice();
        if (price.currency == Currency.Gold)
        {
            LogGoldSpent(GoldSpentEvents.Research, price.amount);
        }
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        // The keep level is read from floor 0 of the keep and sent raw, not bucketed.
        eventDictionary.Add("Keep_Lvl", CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Keep).GetFloorInfo(0).schemaBuildingFloors.current.level.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        eventDictionary.Add("Level", (level + 1).ToString());
        // One event name per research type, with the new level (level + 1) as a field.
        _owner.LogEvent("Res_" + type, eventDictionary);
    }

    public void LogResearchHurry(WarmasterResearch type, int level, int price)
    {
        LogGoldSpent(GoldSpentEvents.ResearchHurry, price);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", type.ToString());
        eventDictionary.Add("Level", level.ToString());
        // For example a hurry price of 40 falls between 34 and 51.
        eventDictionary.Add("Price", GetValueRange(price, new int[] { 1, 15, 23, 34, 51, 76, 114, 171, 257 }));
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Research_Hurry", eventDictionary);
    }

    public void LogHeal(string scenario, int price, CharType hero, int heroLevel, bool dead, int lifePercent)
    {
        LogGoldSpent(GoldSpentEvents.Heal, price);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Scenario", scenario);
        // Price and life percent both use 10-wide buckets, so 45% life gives "40 : 50".
        eventDictionary.Add("Price", GetValueRange(price, 10));
        eventDictionary.Add("Hero", hero.ToString());
        eventDictionary.Add("Hero_Lvl", GetValueRange(heroLevel, _levelRange));
        eventDictionary.Add("Dead", dead.ToString());
        eventDictionary.Add("LifePercent", GetValueRange(lifePercent, 10));
        _owner.LogEvent("Hero_Heal", eventDictionary);
    }

    public void LogMercenaryBought(SchemaMercenary mercenary, int price)
    {
        LogGoldSpent(GoldSpentEvents.Mercenary, price);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Price", GetValueRange(price, 5));
        eventDictionary.Add("Mercenary", mercenary.charInfo.charType.ToString());
        eventDictionary.Add("Mercenary_Lvl", GetValueRange(mercenary.charInfo.level, _levelRange));
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Mercenary_Bought", eventDictionary);
    }

    public void LogPetBought(PetType type, int price)
    {
        LogGoldSpent(GoldSpentEvents.Pet, price);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Pet", type.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Pet_Bought", eventDictionary);
    }

    public void BeginRating(RatingEvent ratingEvent)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("RatingEvent", ratingEvent.ToString());
        _owner.LogEvent("Game_Begin_Rating", eventDictionary);
    }

    public void Rating(RatingEvent ratingEvent)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("RatingEvent", ratingEvent.ToString());
        _owner.LogEvent("Game_Rating", eventDictionary);
    }

    public void LogScrollUse(ScrollAsset name, ScrollType type)
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Name", name.ToString());
        eventDictionary.Add("Type", type.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Scroll_Use", eventDictionary);
    }

    public void LogTrucePurchase(string name, int price)
    {
        LogGoldSpent(GoldSpentEvents.PeaceTreaty, price);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", name);
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Truce_Purchase", eventDictionary);
    }

    public void LogTrainHero(CharType type, int level, Price price)
    {
        if (price.currency == Currency.Gold)
        {
            LogGoldSpent(GoldSpentEvents.TrainHero, price.amount);
        }

        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        eventDictionary.Add("Hero", type.ToString());
        eventDictionary.Add("HeroLvl", GetValueRange(level, _levelRange));
        // The same price goes to different keys by currency: gold in 5-wide buckets, silver
        // against a large fixed table.
        if (price.currency == Currency.Gold)
        {
            eventDictionary.Add("PriceGold", GetValueRange(price.amount, _levelRange));
        }
        else
        {
            eventDictionary.Add("PriceSilver", GetValueRange(price.amount, new int[] { 0, 1000, 10000, 25000, 50000, 100000, 200000, 300000, 400000, 500000, 750000, 1000000, 1500000 }));
        }
        _owner.LogEvent("Train_Hero", eventDictionary);
    }

    public void LogTrainHeroHurry(CharType type, int level, Price price)
    {
        LogGoldSpent(GoldSpentEvents.TrainHeroHurry, price.amount);
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        eventDictionary.Add("Hero", type.ToString());
        eventDictionary.Add("HeroLvl", GetValueRange(level, _levelRange));
        eventDictionary.Add("PriceGold", GetValueRange(price.amount, _levelRange));
        _owner.LogEvent("Train_Hero_Hurry", eventDictionary);
    }

    public void LogOpenBuilderPopup()
    {
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Builder_Open_Popup", eventDictionary);
    }

    public void LogHireBuilder(int number)
    {
        // The price is looked up for the previous builder count, clamped at 0, and the number goes
        // into the name, for example 2 gives "Builder_Hire_02".
        LogGoldSpent(GoldSpentEvents.HireBuilder, CacheBuilders.GetBuilderPrice(Math.Max(0, number - 1)));
        Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Builder_Hire_0" + number, eventDictionary);
    }

    public void LogMissionStart(CacheMission.MissionType type)
    {
        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", type.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        // Mission events are prefixed for the whole time the main tutorial is not over, not only
        // at a single state.
        ConditionalTutorialLogEvent(TutorialType.Main, "Mission_Start", eventDictionary);
    }

    public void LogMissionEnd(CacheMission.MissionType type, MissionReward.MissionRewardType reward, int duration)
    {
        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Type", type.ToString());
        eventDictionary.Add("Reward", reward.ToString());
        // The buckets work out to 1, 2, 5, 7, 10, 15, 20, 30, 40, 50, 60 and 72, so a duration of
        // 25 reports "20 : 30".
        eventDictionary.Add("Duration", GetValueRange(duration, new int[] { _defaultTimeRange / 60, 2*_defaultTimeRange / 60, 5 * _defaultTimeRange / 60, 7 * _defaultTimeRange / 60, 10 * _defaultTimeRange / 60, 15 * _defaultTimeRange / 60, 20 * _defaultTimeRange / 60, 30 * _defaultTimeRange / 60, 40 * _defaultTimeRange / 60, 50 * _defaultTimeRange / 60, 60 * _defaultTimeRange / 60, 72 * _defaultTimeRange / 60}));
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        ConditionalTutorialLogEvent(TutorialType.Main, "Mission_End", eventDictionary);
    }

    public void LogTutorialStep(TutorialStep step)
    {
        // The prefix depends on the tutorial version, so the same step yields different event
        // names per version.
        string tutorialPrefix = ABTestTutorial.GetAnalyticsPrefix(CacheTutorial.GetTutorialVersion());

        string eventName = string.Empty;
        // Starts from an empty dictionary rather than CreateEventDictionary, so these events carry
        // only what LogEvent itself adds.
        var eventDictionary = new Dictionary<string, string>();


        // Several steps are renamed here: BeginQuest becomes "QuestStart" and AcceptMission
        // becomes "MissionStart". Steps with no name are skipped below.
        switch (step)
        {
            case TutorialStep.TutorialStart:
                eventName = "Start";
                break;
            case TutorialStep.FirstCombat:
                eventName = "FirstCombat";
                break;
            case TutorialStep.SecondCombat:
                eventName = "SecondCombat";
                break;
            case TutorialStep.HealerRescue:
                eventName = "HealerRescue";
                break;
            case TutorialStep.ThirdCombat:
                eventName = "ThirdCombat";
                break;
            case TutorialStep.CollectSilver:
                eventName = "CollectSilver";
                break;
            case TutorialStep.CollectStone:
                eventName = "CollectStone";
                break;
            case TutorialStep.BuildBarracks:
                eventName = "BuildBarracks";
                break;
            case TutorialStep.HealHeroes:
                eventName = "HealHeroes";
                break;
            case TutorialStep.WorldMap:
                eventName = "WorldMap";
                break;
            case TutorialStep.BeginQuest:
                eventName = "QuestStart";
                break;
            case TutorialStep.EndQuest:
                eventName = "QuestEnd";
                break;
            case TutorialStep.BuildBlacksmith:
                eventName = "BuildBlacksmith";
                break;
            case TutorialStep.AcceptMission:
                eventName = "MissionStart";
                break;
            case TutorialStep.CompleteMission:
                eventName = "MissionEnd";
                break;
            case TutorialStep.EndTutorial:
                break;
            case TutorialStep.Spent50Gold:
                break;
            default:
                break;
        }

        if (eventName != string.Empty)
        {
            _owner.LogEvent("TutorialStep_" + tutorialPrefix + eventName, eventDictionary);
        }
    }

    public void LogShowBanner(BannerType banner)
    {
        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Banner", banner.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Show_Banner", eventDictionary);
    }

    public void LogClickBanner(BannerType banner)
    {
        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Banner", banner.ToString());
        eventDictionary.Add("Player_Lvl", GetValueRange(CacheTeamInfo.GetPlayerLevel(), _levelRange));
        _owner.LogEvent("Click_Banner", eventDictionary);
    }
    #endregion

    #region Debug
    public void LogSyncError(string errorType)
    {
        // Errors whose type mentions "AppSuspended" are not reported; errorType must not be null.
        if (!errorType.Contains("AppSuspended"))
        {
            Dictionary<string, string> eventDictionary = _owner.CreateEventDictionary();
            eventDictionary.Add("Type", errorType);
            eventDictionary.Add("OS", SystemInfo.operatingSystem);
            eventDictionary.Add("Device", GetDevice());
            eventDictionary.Add("Connection", GetNetworkType());
            eventDictionary.Add("GameState", GameManager.Instance.CurrentState.ToString());
            _owner.LogEvent("Sync_Error", eventDictionary);
        }
    }

    public void LogError(string error, UnityEngine.Object context = null)
    {
        var eventDictionary = _owner.CreateEventDictionary();
        eventDictionary.Add("Message", error);
        // Context is optional, so Error events may or may not have the key.
        if (context != null)
        {
            eventDictionary.Add("Context", context.ToString());
        }

        _owner.LogEvent("Error", eventDictionary);
    }

    public void LogException(string error, string stackTrace)
    {
        // Catch the first exception only.
        if (_isFirstException)
        {
            // Cleared before logging, so a later exception in the same session is ignored until
            // Init resets the flag.
            _isFirstException = false;
            var eventDictionary = _owner.CreateEventDictionary();
            eventDictionary.Add("Message", error);
            eventDictionary.Add("StackTrace", stackTrace);

            _owner.LogEvent("Exception", eventDictionary);
        }
    }
    #endregion

    #region Conditionals

    /// <summary>
    /// Prefixes the event name with "Tutorial_" and the version prefix while the given tutorial is
    /// not over; afterwards the plain name is used with the same fields.
    /// </summary>
    private void ConditionalTutorialLogEvent(TutorialType tutorialType, string eventName, Dictionary<string, string> dict)
    {
        if (CacheTutorial.IsTutorialOver(tutorialType) == false)
        {
            string tutorialPrefix = ABTestTutorial.GetAnalyticsPrefix(CacheTutorial.GetTutorialVersion());
            _owner.LogEvent("Tutorial_" + tutorialPrefix + eventName, dict);
        }
        else
        {
            _owner.LogEvent(eventName, dict);
        }
    }

    /// <summary>
    /// Prefixes only while the tutorial's state equals the given step, for example Map2 for quest
    /// events; at any other state, before or after, the plain name is used.
    /// </summary>
    private void ConditionalTutorialLogEvent(TutorialType tutorialType, MainTutorialType tutorialState, string eventName,
        Dictionary<string, string> dict)
    {
        if (CacheTutorial.GetTutorialState(tutorialType) == (int)tutorialState)
        {
            string tutorialPrefix = ABTestTutorial.GetAnalyticsPrefix(CacheTutorial.GetTutorialVersion());
            _owner.LogEvent("Tutorial_" + tutorialPrefix + eventName, dict);
        }
        else
        {
            _owner.LogEvent(eventName, dict);
        }
    }
    #endregion

    #region Game Manager
    private void GameManagerOnEnterState(GameManager.State state)
    {
        switch (state)
        {
            // The tutorial watch is stopped only by LogTutorialComplete, not by the exit hook.
            case GameManager.State.TutorialBattle:
                _tutorialStopWatch.Start();
                break;
            case GameManager.State.HomeCastle:
                // Village time is measured only for visits that start from the world map, pairing
                // with the exit check below.
                if (GameManager.Instance.PreviousState == GameManager.State.WorldMap)
                {
                    _villageStopWatch.Start();
                }
                break;
            case GameManager.State.WorldMap:
                _mapStopWatch.Start();
                break;
            case GameManager.State.Battle:
                _battleStopWatch.Start();
                break;
        }
    }

    private void GameManagerOnExitState(GameManager.State state)
    {
        switch (state)
        {
            case GameManager.State.HomeCastle:
                // Only a move to the world map stops and logs the village watch; other exits leave
                // it running.
                if (GameManager.Instance.NextState == GameManager.State.WorldMap)
                {
                    _villageStopWatch.Stop();
                    LogHomeCastleTimer();
                }
                break;
            case GameManager.State.WorldMap:
                // Every exit from the world map stops its watch and logs its duration at once.
                _mapStopWatch.Stop();
                LogWorldMapTimer();
                break;
            case GameManager.State.Battle:
                // Only stops the watch; LogBattleTimer must be called separately with the mode.
                _battleStopWatch.Stop();
                break;
        }
    }
    #endregion

    #region Auxiliar Methods
    private string GetDevice()
    {
        return SystemInfo.deviceModel;
    }

    /// <summary>
    /// Anything other than carrier data or local network, including no connection, reports
    /// "Unknown".
    /// </summary>
    private string GetNetworkType()
    {
        string networkType = "Unknown";
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            networkType = "Mobile";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            networkType = "WiFi";
        }

        return networkType;
    }

    private string GetAdsID()
    {
        return "UnableToRetrieve";
    }

    /// <summary>
    /// Finds the last threshold not above value and returns it with the next one. Example with {0,
    /// 300, 600}: 450 gives "300 : 600"; a value below the first entry still falls in the first
    /// bucket; 700 gives "600 : 2147483647". ranges must be sorted and non-empty.
    /// </summary>
    private string GetValueRange(int value, params int[] ranges)
    {
        int index = 0;

        for (int i = 0; i < ranges.Length; ++i)
            if (value >= ranges[i])
                index = i;

        if ((index + 1) < ranges.Length)
            return FormatRange(ranges[index], ranges[index + 1]);

        return FormatRange(ranges[index], int.MaxValue);
    }

    /// <summary>
    /// Chosen over the params overload whenever the second argument is a single int. Zero returns
    /// "0"; otherwise it returns the fixed-width bucket holding the value, for example 137 with
    /// range 60 gives 137 - 17 = 120 and so "120 : 180".
    /// </summary>
    private string GetValueRange(int value, int range)
    {
        if (value == 0)
        {
            return "0";
        }

        int lowerBound = value - (value % range);
        int upperBound = lowerBound + range;

        return FormatRange(lowerBound, upperBound);
    }

    /// <summary>
    /// Caps the value before bucketing, so every value above the limit lands in the limit's bucket.
    /// </summary>
    private string GetValueRangeWithLimit(int value, int range, int limit = int.MaxValue)
    {
        return GetValueRange(Math.Min(value, limit), range);
    }

    /// <summary>
    /// Rounds to the nearest int first, so 59.6 with range 60 is treated as 60 and gives "60 :
    /// 120".
    /// </summary>
    private string GetValueRange(float value, int range)
    {
        return GetValueRange(Mathf.RoundToInt(value), range);
    }

    /// <summary>
    /// Same fixed-width bucketing for float steps; float remainders are inexact, so bounds may
    /// print with extra decimals.
    /// </summary>
    private string GetValueRange(float value, float range)
    {
        if (value == 0)
        {
            return "0";
        }

        float lowerBound = value - (value % range);
        float upperBound = lowerBound + range;
        return FormatRange(lowerBound, upperBound);
    }

    /// <summary>
    /// Zero returns "0" before any lookup. A value at or past the last threshold is reported as the
    /// last pair, so 100 with the ten-step table gives "90 : 100"; this needs at least two
    /// thresholds.
    /// </summary>
    private string GetValueRange(float value, params float[] ranges)
    {        
        if (value == 0)
        {
            return "0";
        }

        int index = 0;

        for(int i = 0; i < ranges.Length; ++i)            
        {
            if (value >= ranges[i])
                index = i;
        }

        int sucessor = index + 1;
        if (sucessor >= ranges.Length)
        {
            int predecessor = index - 1;
            return ranges[predecessor].ToString() + " : " + ranges[index].ToString();
        }
        
        return ranges[index].ToString() + " : " + ranges[sucessor].ToString();
    }

    /// <summary>
    /// Orders the two bounds: ascending normally, but when both are negative the one nearer zero
    /// comes first, for example -5 and -10 give "-5 : -10".
    /// </summary>
    private string FormatRange(int value1, int value2)
    {
        if (value1 < 0 && value2 < 0)
        {
            if (value1 > value2)
                return value1.ToString() + " : " + value2.ToString();
            return value2.ToString() + " : " + value1.ToString();

        }

        if (value1 > value2)
            return value2.ToString() + " : " + value1.ToString();
        return value1.ToString() + " : " + value2.ToString();
    }

    private string FormatRange(float value1, float value2)
    {
        if (value1 < 0 && value2 < 0)
        {
            if (value1 > value2)
                return value1.ToString() + " : " + value2.ToString();
            return value2.ToString() + " : " + value1.ToString();

        }

        if (value1 > value2)
            return value2.ToString() + " : " + value1.ToString();
        return value1.ToString() + " : " + value2.ToString();
    }

    /// <summary>
    /// Only the chest and treasure assets map to a category; everything else returns Invalid, which
    /// LogGoldSpent then drops.
    /// </summary>
    public GoldSpentEvents ConvertToGoldSpentType(BazaarAsset bazaarAsset)
    {
        GoldSpentEvents eventType = GoldSpentEvents.Invalid;
        switch (bazaarAsset)
        {
            case BazaarAsset.ScrollChest:
            case BazaarAsset.BigScrollChest:
                eventType = AnalyticsLogger.GoldSpentEvents.PowerUpChest;
                break;
            case BazaarAsset.GearChest:
                eventType = AnalyticsLogger.GoldSpentEvents.GearUpChest;
                break;
            case BazaarAsset.DailyChest:
                eventType = AnalyticsLogger.GoldSpentEvents.DailyRewardChest;
                break;
            case BazaarAsset.StarterChest:
                eventType = AnalyticsLogger.GoldSpentEvents.StarterChest;
                break;
            case BazaarAsset.Treasure:
                eventType = AnalyticsLogger.GoldSpentEvents.Treasure;
                break;
        }
        return eventType;
    }
    #endregion
    
    #region Debug Methods
    /// <summary>
    /// Coroutine that sends one of each event name, two seconds apart, after the tables are loaded.
    /// Because it calls LogPlayerLevelUp, it also overwrites the stored level bucket.
    /// </summary>
    public IEnumerator LogAllResourcesAndBuildingAndPlayerLvl()
    {
        float time = 2.0f;
        // Waits a frame at a time until the research tables exist, since the loops below read
        // them.
        while (TBTable.Info == null || TBTable.Info.WarmasterResearches == null)
        {
            yield return null;
        }

        // Levels 1 to 99 go through the real level-up path, so only one event per 5-level bucket
        // is sent.
        for (int i = 1; i < 100; ++i)
        {
            LogPlayerLevelUp(i);
            yield return new WaitForSeconds(time);
        }

        foreach(WarmasterResearch research in WarmasterResearchUtil.researches)
        {
            var tables = TBTable.Info.WarmasterResearches.GetSchemaResearchForResearchType(research);
            int count = tables.Length;
            var dict = new Dictionary<string, string>();
            for (int i = 0; i < count; i++)
            {
                // Sends one event per table row, named by research and zero-based row index.
                _owner.LogEvent("Res_" + research + "_Lvl_" + i, dict);
                yield return new WaitForSeconds(time);
            }
        }

        foreach (BuildingType building in BuildingTypeUtil.baseBuildings)
        {            
            var tables = TBTable.Info.Building.GetBuildingArray(building);
            for (int f = 1; f <= TBTable.Info.Constants.buildingsMaxFloors; f++)
            {
                for (int i = 0; i < tables.Length; i++)
                {
                    LogBuildingLevelUp(building, f, i);
                    yield return new WaitForSeconds(time);
                }

                // Buildings that cannot have extra floors stop after floor 1.
                if (!TBTable.Info.Constants.CanBuildFloors(building))
                {
                    break;
                }
            }
        }

        // Each name is sent with an empty dictionary, so only the name itself is exercised.
        string[] eventList = { "QuestHeroStart", "Battle_Session_Duration", "Blacksmith_Session", "End_Session", "Build_Premium", "Hero_Heal", "HomeCastle_Session_Duration", "WorldMap_Session_Duration", "Item_Craft", "TutorialStep_WorldMap", "TutorialStep_ThirdCombat", "TutorialStep_Start", "TutorialStep_SecondCombat", "TutorialStep_HealerRescue", "TutorialStep_HealHeroes", "TutorialStep_FirstCombat", "QuestEnd", "QuestHelperStart", "Start_Session", "QuestStart", "QuestTeamEnd", "Resources_Collected", "QuestTeamStart", "Register", "Sync_Error", "Mission_Start", "Tutorial_Complete", "Research_Hurry", "Bazaar_Purchase", "Truce_Purchase", "PopupMoneyConvert", "PopupEnterShop", "Enter_Popup_Shop", "Enter_Shop", "GameCenter_Register", "Game_Begin_Rating", "Build_Start", "Build_Hurry", "IAP", "Enter_Popup_Money_Converter", "Initial_Gold_Spent", "IAPConversion", "Pet_Bought", "Scroll_Use", "PVPHelperStart", "PVPHeroStart", "PVPStart", "PVPTeamStart", "PVPEnd", "Daily_Purchase", "Mercenary_Bought", "Show_Banner", "Click_Banner", "Mission_End", "AccountConflict", "Game_Rating", "TutorialStep_BuildBarracks", "TutorialStep_CollectSilver", "TutorialStep_CollectStone", "TutorialStep_BuildBlacksmith" };     
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            foreach (string eventName in eventList)
            {
                _owner.LogEvent(eventName, dict);
                yield return new WaitForSeconds(time);
            }
        }

        Debug.Log("***************************** End Log *****************************");
    }

    #endregion
}
