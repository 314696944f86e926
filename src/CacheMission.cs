using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's missions, loaded from the login response and replaced as they are finished.
/// Progress reported here reaches every mission that tracks it.
/// </summary>
public static class CacheMission
{
	public enum MissionType
	{
		None,
		CompleteQuest,
		KillMonster,
		ResourceRaid,
		Player,
		UseSpecificSkill,
	}

	public enum MissionState
	{
		MissionReadyToAccept,
		MissionRunning,
		Completed,
		CooldownMission,
	}

	private static List<Mission> _missions = new List<Mission>();

	/// <summary>
	/// Titles of missions just completed, waiting for their notice.
	/// </summary>
	private static Queue<string> _completedTitles = new Queue<string>();

	public static void Init(SchemaMissionLogin mission, SchemaMissionLogin[] missions)
	{
		_missions = new List<Mission>();
		_completedTitles = new Queue<string>();

		if (mission != null)
			AddMission(mission);

		if (missions != null)
		{
			foreach (SchemaMissionLogin sml in missions)
				AddMission(sml);
		}
	}

	/// <summary>
	/// The missionType picks the class: Quest, Region and WinWithHero, KillMonster, ResourceRaid,
	/// Cooldown; any other is a player mission. An id already cached is not added twice.
	/// </summary>
	public static void AddMission(SchemaMissionLogin sml)
	{
		if (GetMission(sml._id) != null)
			return;

		MissionReward reward = new MissionReward(sml);
		switch (sml.missionType)
		{
		case "Quest":
		case "Region":
		case "WinWithHero":
			_missions.Add(new MissionCompleteQuest(sml, reward));
			break;
		case "KillMonster":
			_missions.Add(new MissionKillMonster(sml, reward));
			break;
		case "ResourceRaid":
			_missions.Add(new MissionPVPRaid(sml, reward));
			break;
		case "Cooldown":
			_missions.Add(new MissionCooldown(sml, reward));
			break;
		default:
			_missions.Add(new MissionPlayer(sml, reward));
			break;
		}
	}

	/// <summary>
	/// A finished mission gives way to the one the server sends next, if any.
	/// </summary>
	public static void ReplaceMission(string missionId, SchemaMissionLogin nextMission)
	{
		_missions.RemoveAll(m => m.Id == missionId);
		if (nextMission != null)
			AddMission(nextMission);
	}

	public static List<Mission> GetMissions()
	{
		return _missions;
	}

	public static Mission GetMission(string missionId)
	{
		return _missions.Find(m => m.Id == missionId);
	}

	/// <summary>
	/// The first running mission that a battle on this tile would count for, or null.
	/// </summary>
	public static Mission GetMission(UpperTileInfo info)
	{
		return _missions.Find(m => m.State == MissionState.MissionRunning && m.IsBattleValid(info));
	}

	public static bool HasMissionWithState(MissionState state)
	{
		return _missions.Exists(m => m.State == state);
	}

	/// <summary>
	/// The lowest minimum quest level of the running battle missions; 0 when there is none.
	/// </summary>
	public static int GetMinimumLevelValue()
	{
		int level = 0;
		foreach (Mission m in _missions)
		{
			if (m.State == MissionState.MissionRunning && m.Type != MissionType.Player && (level == 0 || m.QuestMinLvl < level))
				level = m.QuestMinLvl;
		}
		return level;
	}

	public static void TryReportProgress(int amount, EnemyCharType enemy, int questLvl)
	{
		foreach (MissionKillMonster m in _missions.OfType<MissionKillMonster>())
			m.TryReportProgress(enemy, amount, questLvl);
	}

	public static void TryReportProgress(int amount, MissionPVPRaid.RaidResource resource, int questLvl)
	{
		foreach (MissionPVPRaid m in _missions.OfType<MissionPVPRaid>())
			m.TryReportProgress(resource, amount, questLvl);
	}

	/// <summary>
	/// A game mode, a stage or a hero that won; anything else counts for no mission.
	/// </summary>
	public static void TryReportProgress(int amount, object questObjective, int questLvl)
	{
		foreach (MissionCompleteQuest m in _missions.OfType<MissionCompleteQuest>())
			m.TryReportProgress(questObjective, amount, questLvl);
	}

	/// <summary>
	/// Level, honor and capacity report the value reached; the other objectives count events.
	/// </summary>
	public static void TryReportManagementProgress(long amount, MissionPlayer.Objectives objective)
	{
		bool valueReached = objective == MissionPlayer.Objectives.PlayerLevel || objective == MissionPlayer.Objectives.Honor || objective == MissionPlayer.Objectives.Capacity;
		ReportManagementProgress((int)amount, objective.ToString(), valueReached);
	}

	/// <summary>
	/// The amount is floor * 100 + level reached.
	/// </summary>
	public static void TryReportManagementProgress(long amount, BuildingType building)
	{
		ReportManagementProgress((int)amount, building.ToString(), true);
	}

	public static void TryReportManagementProgress(long amount, WarmasterResearch research)
	{
		string objective = research == WarmasterResearch.FastTravel ? MissionPlayer.Objectives.BalloonResearch.ToString() : research + "Research";
		ReportManagementProgress((int)amount, objective, true);
	}

	private static void ReportManagementProgress(int amount, string objective, bool valueReached)
	{
		foreach (MissionPlayer m in _missions.OfType<MissionPlayer>())
			m.TryReportProgress(amount, objective, valueReached);
		ProcessMissionDelta();
	}

	/// <summary>
	/// Queues the title of every mission that has just reached its goal.
	/// </summary>
	public static void ProcessMissionDelta()
	{
		foreach (Mission m in _missions)
		{
			if (m.TakeCompleteNotice())
				_completedTitles.Enqueue(m.Title);
		}
	}

	/// <summary>
	/// The next queued title, or null when no notice is waiting.
	/// </summary>
	public static string GetMissionComplete()
	{
		return _completedTitles.Count > 0 ? _completedTitles.Dequeue() : null;
	}
}
