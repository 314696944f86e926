/*
 * Computes the PvP state of the player's keep from shared cached data: archer conscription and
 * catapult reload progress, tower and garrison capacity, costs and times read from the research
 * tables, and honor-based brackets. Archer and catapult progress is derived on demand from a ratio
 * stored on the keep plus the time elapsed since a timestamp recorded in this class. That progress
 * is packed into the two small state classes. Reading either state can also commit a finished
 * batch or reload back into the keep, so these getters are not free of side effects. Honor lookups
 * scan the team's rate arrays for the first threshold the honor reaches.
 */
using UnityEngine;
using System;

/// <summary>
/// Snapshot of an archer batch in progress: how many archers are being added, the fraction done (0
/// to 1), and the seconds needed per archer. An all-zero instance means no batch is running.
/// </summary>
public class ArcherConscriptionState
{
	private int _archerCount;
	private float _ratio;
	private float _timePerArcher;
	
	public ArcherConscriptionState (int archerCount, float ratio, float timePerArcher)
	{
		_archerCount = archerCount;
		_ratio = ratio;
		_timePerArcher = timePerArcher;
	}
	
	public int ArcherCount {
		get {
			return _archerCount;
		}
	}
	
	public float Ratio {
		get {
			return _ratio;
		}
	}
	
	/// <summary>
	/// Whole archers finished so far, rounded down; 4 archers at ratio 0.75 gives 3.
	/// </summary>
	public int GetArchersAddedSoFar ()
	{
		return Mathf.FloorToInt(ArcherCount * Ratio);
	}
	
	/// <summary>
	/// Seconds still needed, rounded up: 30 s per archer, 4 archers and ratio 0.75 gives ceil(30 ×
	/// 4 × 0.25) = 30.
	/// </summary>
	public int GetTimeToCompleteInSeconds ()
	{
		return Mathf.CeilToInt(_timePerArcher * _archerCount * (1 - _ratio));
	}
}

/// <summary>
/// Snapshot of a catapult reload: the fraction done, the total reload seconds, and which of the
/// three states applies. Ratio and Time stay 0 except while Loading.
/// </summary>
public class CatapultReloadState
{
	public enum State
	{
		FreeToLoad = 0,
		Loading = 1,
		Loaded = 2
	}

	private float _ratio;
	private float _time;
	private State _state;
	
	public CatapultReloadState (float ratio, float time, State state)
	{
		_ratio = ratio;
		_time = time;
		_state = state;
	}
	
	public float Ratio {
		get {
			return _ratio;
		}
	}
	
	public float Time {
		get {
			return _time;
		}
	}
	
	public State CurrentState {
		get {
			return _state;
		}
	}
	
	public int GetTimeToCompleteInSeconds ()
	{
		// Remaining reload seconds, rounded up; with Time 600 and Ratio 0.5 this is 300.
		return Mathf.CeilToInt(_time * (1 - _ratio));
	}
	
	public bool IsFreeToLoad ()
	{
		return _state == State.FreeToLoad;
	}
	
	public bool IsLoaded ()
	{
		return _state == State.Loaded;
	}
}

public static class CachePVP {
	
	/// <summary>
	/// UTC tick count stored by SetAddArcherTimestampToNow, or -1 until the first call; archer
	/// progress is measured from it.
	/// </summary>
	private static long _addArcherTimestamp = -1;
	
	/// <summary>
	/// UTC tick count stored by SetCatapultReloadTimestampToNow, or -1 until the first call;
	/// catapult progress is measured from it.
	/// </summary>
	private static long _catapultReloadTimestamp = -1;

	private static CompleteTeamInfo Info {
		get {
			return CentralCache.info;
		}
	}

	// towers
	public static int GetNumberOfTowers ()
	{
		// Looks up the tower research entry for the current tower level and reads how many towers
		// it grants.
		SchemaTBTable.UpgradeableConsts tower = TBTable.Info.WarmasterResearches.GetResearch(CacheHomeCastle.GetResearchSpecificInfos().tower.current);
		SchemaTBTableResearches.SchemaTower towerInfo = tower as SchemaTBTableResearches.SchemaTower;
		return towerInfo.towerQuantity;
	}
	
	/// <summary>
	/// Archers
	/// </summary>
	public static int GetNumberOfArchersInGarrison ()
	{
		SchemaKeepFloor keep = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
		// A finished batch comes back as zero added, so only an unfinished batch adds to
		// archerCount here.
		ArcherConscriptionState acs = GetArcherConscriptionState ();
		return keep.archerCount + acs.GetArchersAddedSoFar ();
	}
	
	/// <summary>
	/// Gets the current archer conscription state.
	/// </summary>
	public static ArcherConscriptionState GetArcherConscriptionState ()
	{
		SchemaKeepFloor keep = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
		if (keep.addArchers > 0) {
			SchemaTBTable.UpgradeableConsts archer = TBTable.Info.WarmasterResearches.GetResearch (CacheHomeCastle.GetResearchSpecificInfos().archer.current);
			SchemaTBTableResearches.SchemaArcher archerInfo = archer as SchemaTBTableResearches.SchemaArcher;
			
			// The keep's addingArchersRatio is the progress already made, and elapsed time divided
			// by the whole batch time is added to it, then clamped to 0..1. Example: 4 archers at
			// 30 s each is 120 s, so ratio 0.5 plus 30 s elapsed gives 0.75.
			float timePassedSeconds = (float)TimeSpan.FromTicks (DateTime.UtcNow.Ticks - _addArcherTimestamp).TotalSeconds;
			float totalTimeSeconds = keep.addArchers * archerInfo.timeInSecondsPerArcher;
			float result = Mathf.Clamp01 (keep.addingArchersRatio + (timePassedSeconds / totalTimeSeconds));
			
			if (result < 1) {
				return new ArcherConscriptionState(keep.addArchers, result, archerInfo.timeInSecondsPerArcher);
			} else {
				// Once progress reaches 1, the batch is merged into the cached keep and cleared,
				// so later calls take the empty branch.
				keep.archerCount += keep.addArchers;
				keep.addArchers = 0;
				return new ArcherConscriptionState(0, 0, 0);
			}
		}
		else {
			return new ArcherConscriptionState(0, 0, 0);
		}
	}
	
	public static int GetMaxNumberOfArchersInGarrison ()
	{
		// Each tower holds three archers, so 4 towers give 12.
		return GetNumberOfTowers () * 3;
	}

	public static void SetAddArcherTimestampToNow ()
	{
		_addArcherTimestamp = DateTime.UtcNow.Ticks;
	}

	public static int GetArcherCost ()
	{
		SchemaTBTable.UpgradeableConsts archer = TBTable.Info.WarmasterResearches.GetResearch (CacheHomeCastle.GetResearchSpecificInfos().archer.current);
		SchemaTBTableResearches.SchemaArcher archerInfo = archer as SchemaTBTableResearches.SchemaArcher;
		return archerInfo.archerCostInSilver;
	}
	
	public static int GetAddArchersTotalCost ()
	{
		// The price for filling every empty slot, e.g. 5 empty slots times the archer cost.
		return GetNumberOfEmptyArcherSlots () * GetArcherCost ();
	}
	
	public static int GetAddArchersTotalTime ()
	{
		SchemaTBTable.UpgradeableConsts archer = TBTable.Info.WarmasterResearches.GetResearch (CacheHomeCastle.GetResearchSpecificInfos().archer.current);
		SchemaTBTableResearches.SchemaArcher archerInfo = archer as SchemaTBTableResearches.SchemaArcher;
		// Seconds to fill every empty slot, e.g. 5 slots at 30 s per archer is 150.
		return GetNumberOfEmptyArcherSlots () * archerInfo.timeInSecondsPerArcher;
	}
	
	public static int GetNumberOfEmptyArcherSlots ()
	{
		// The maximum minus the current garrison, e.g. 12 − 7 = 5. The result is not clamped, so a
		// garrison above the maximum gives a negative number.
		return GetMaxNumberOfArchersInGarrison () - GetNumberOfArchersInGarrison ();
	}
	
	public static void NotifyArchersReloaded ()
	{
		// Commits the pending batch at once, the same merge GetArcherConscriptionState performs
		// when progress reaches 1.
		SchemaKeepFloor keep = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
		keep.archerCount += keep.addArchers;
		keep.addArchers = 0;
	}
	
	
	/// <summary>
	/// Catapult
	/// </summary>
	public static int GetCatapultCost ()
	{
		SchemaTBTable.UpgradeableConsts catapult = TBTable.Info.WarmasterResearches.GetResearch (CacheHomeCastle.GetResearchSpecificInfos().catapult.current);
		SchemaTBTableResearches.SchemaCatapult catapultInfo = catapult as SchemaTBTableResearches.SchemaCatapult;
		return catapultInfo.reloadCostInSilver;
	}

	public static void SetCatapultReloadTimestampToNow()
	{
		_catapultReloadTimestamp = DateTime.UtcNow.Ticks;
	}

	public static int GetReloadCatapultTotalTime ()
	{
		SchemaTBTable.UpgradeableConsts catapult = TBTable.Info.WarmasterResearches.GetResearch (CacheHomeCastle.GetResearchSpecificInfos().catapult.current);
		SchemaTBTableResearches.SchemaCatapult catapultInfo = catapult as SchemaTBTableResearches.SchemaCatapult;
		// The table stores minutes, so 15 minutes becomes 900 seconds.
		return catapultInfo.loadingTimeInMinutes * 60;
	}
	
	public static CatapultReloadState GetCatapultReloadState ()
	{
		SchemaKeepFloor keep = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
		// A catapult that needs no reload is reported as Loaded.
		if (!keep.catapultNeedsReload) {
			return new CatapultReloadState (0, 0, CatapultReloadState.State.Loaded);
		}
		// A positive ratio means a reload is under way. A zero ratio means none has started, which
		// is reported as FreeToLoad.
		if (keep.reloadingCatapultRatio > 0) {
			SchemaTBTable.UpgradeableConsts catapult = TBTable.Info.WarmasterResearches.GetResearch (CacheHomeCastle.GetResearchSpecificInfos().catapult.current);
			SchemaTBTableResearches.SchemaCatapult catapultInfo = catapult as SchemaTBTableResearches.SchemaCatapult;
			
			float timePassedSeconds = (float)TimeSpan.FromTicks (DateTime.UtcNow.Ticks - _catapultReloadTimestamp).TotalSeconds;
			float totalTimeSeconds = catapultInfo.loadingTimeInMinutes * 60;
			// Uses the same formula as archers: the stored ratio plus the elapsed share of the
			// total time. With 600 s total, ratio 0.25 and 150 s elapsed, progress is 0.5 and the
			// state is Loading.
			float result = Mathf.Clamp01 (keep.reloadingCatapultRatio + (timePassedSeconds / totalTimeSeconds));
			
			if (result < 1) {
				return new CatapultReloadState(result, totalTimeSeconds, CatapultReloadState.State.Loading);
			} else {
				// A completed reload clears the flag on the keep, so the next call goes straight
				// to the Loaded branch.
				keep.catapultNeedsReload = false;
				return new CatapultReloadState(0, 0, CatapultReloadState.State.Loaded);
			}
		}
		else {
			return new CatapultReloadState(0, 0, CatapultReloadState.State.FreeToLoad);
		}
	}

	public static void ShootCatapult()
	{
		SchemaKeepFloor keep = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
		keep.catapultNeedsReload = true;
		// Resetting the ratio to 0 makes GetCatapultReloadState report FreeToLoad until a positive
		// reload ratio is stored again.
		keep.reloadingCatapultRatio = 0;
	}

	public static void NotifyCatapultReloaded ()
	{
		SchemaKeepFloor keep = CacheHomeCastle.GetBuildingSpecificInfos().Keep[0].current;
		keep.catapultNeedsReload = false;
	}
	
	public static int GetPlayerHonor()
	{
		return Info.honor;
	}

	public static bool IsRegionalChampion(UpperTileInfoCastle info)
	{
		if (!MapController.Instance) {
			return false;
		}
		// Regions are 64 tiles wide, so integer division maps position (130, 70) to region (2, 1).
		int regionX = info.Position.x / 64;
		int regionY = info.Position.y / 64;
		
		RankingInfo rankingInfo = null;
		MapController.Instance.QuadrantCache.TryGetRegionalTopData (new IntVector2 (regionX, regionY), out rankingInfo);

		if (rankingInfo == null) {
			return false;
		}
		
		// The castle counts as champion when its name equals the top-ranked name cached for its
		// region.
		return rankingInfo.Name == info.Name;
	}

	public static int GetRangeForHonor(int honor)
	{
		// FindIndex returns the first bracket whose threshold the honor reaches, so the result
		// depends on the array order. It returns -1 when the honor is below every threshold.
		int index = Array.FindIndex(Info.categoryRates, x => honor >= x.honor);
		return index;
	}
	
	public static int GetPercentageRangeIndexForHonor(int honor)
	{
		int index = Array.FindIndex(Info.percentageRankingRates, x => honor >= x.honor);
		if (index == -1)
		{
			// Honor below every threshold maps to the index one past the last bracket instead of
			// -1.
			return Info.percentageRankingRates.Length;
		}
		return index;
	}

	public static RankingTitles GetTitleForHonor(int honor)
	{
		int index = Array.FindIndex(Info.categoryRates, x => honor >= x.honor);
		if (index >= 0)
		{
			// A matched General title is also reported as Invalid.
			if (Info.categoryRates[index].title == RankingTitles.General)
			{
				return RankingTitles.Invalid;
			}
			return Info.categoryRates[index].title;
		}

		return RankingTitles.Invalid;
	}

	public static int GetKFactorForHonor(int honor)
	{
		int index = Array.FindIndex(Info.rankingRates, x => honor >= x.honor);
		if (index >= 0)
		{
			return Info.rankingRates[index].kFactor;
		}

		// When no bracket matches, the factor is 0.
		return 0;
	}

	public static SchemaRankingRates[] RankingRates
	{
		get { return Info.rankingRates; }
	}

	public static int GetVictoryType(int totalEnemies, int enemiesKilled, float gateLifeRatio)
	{
		// Traced outcomes when all enemies are killed: 1 when gate life is above 0.5, 2 when it is
		// in (0, 0.5], and 3 when it is 0 or below.
		if (enemiesKilled == totalEnemies)
		{
			if (gateLifeRatio > 0.5f)
			{
				return 1;
			}
			else if (gateLifeRatio <= 0.5f && gateLifeRatio > 0.0f)
			{
				return 2;
			}
			else if (gateLifeRatio <= 0)
			{
				return 3;
			}
		}

		// Otherwise a gate at 0 or below gives 2 if at least half the enemies were killed, else 1;
		// e.g. 6 of 10 killed gives 2. Every other case returns 0. Zero enemies with zero kills
		// never reach the division, because the first branch already returned.
		if (gateLifeRatio <= 0)
		{
			float killRatio = (float)enemiesKilled / totalEnemies;
			if (killRatio >= 0.5f)
			{
				return 2;
			}
			return 1;
		}

		return 0;
	}

}
