/*
 * Builds kill missions from JSON and drives them in two ways. One is a battle in BattleRig's
 * scene, where a hit on a registered monster counts through the game's own path. The other is
 * calling CacheMission.TryReportProgress directly. The checks cover counting, completion, the
 * one-time completion message, and which reports are ignored.
 */
using JsonFx.Json;
using UnityEngine;
using Xunit;

// How a mission counts what the player does in battle (CacheMission with MissionKillMonster and its kin).
public class MissionRulesTests
{
	/// <summary>
	/// The left argument becomes leftQuantity. Passing false for started writes a null startedTime,
	/// which the second test uses for a mission still waiting to be accepted.
	/// </summary>
	static SchemaMissionLogin KillMission(string id, int quantity, int left, bool started = true)
	{
		return JsonReader.Deserialize<SchemaMissionLogin>("{\"_id\":\"" + id + "\",\"missionType\":\"KillMonster\",\"objective\":\"CastleMelee\","
			+ "\"category\":\"WorldMap\",\"quantity\":" + quantity + ",\"leftQuantity\":" + left + ",\"questLevelMin\":3,"
			+ "\"startedTime\":" + (started ? "\"2014-03-01T12:00:00.000Z\"" : "null") + ",\"reward\":\"Silver\",\"amount\":50,\"rewardType\":\"Silver\"}");
	}

	[Fact]
	public void MonsterKilledInBattleCountsTowardItsMissionUntilItIsComplete()
	{
		BattleRig.Scene();
		// The battle level is set to 3, the missions' questLevelMin.
		LevelManager.GetInstance().modeDescriptor.level = 3;
		CacheMission.Init(KillMission("m1", 2, 2), null);
		Mission mission = CacheMission.GetMission("m1");
		CharController hero = BattleRig.Fighter(0f, 100f, 50f);
		for (int i = 0; i < 2; i++)
		{
			Enemy monster = BattleRig.Fighter<Enemy>(1f + i, BattleRig.Stats(40f, 1f), true, e => e.enemyType = EnemyCharType.CastleMelee);
			LevelManager.GetInstance().modeController.RegisterEnemy(monster);
			Engine.Step();
			monster.HitByCharacter(hero, 1f, DamageType.Projectile);
			Engine.Step();
			Assert.Equal(i + 1, mission.CurrentAmount);
		}

		Assert.Equal(CacheMission.MissionState.Completed, mission.State);
		CacheMission.ProcessMissionDelta();
		Assert.Equal("Defeat Junksnubs", CacheMission.GetMissionComplete());
		// The completion message is handed out once, and a second call gets null.
		Assert.Null(CacheMission.GetMissionComplete());
		MissionProgress.ElementCount kills = mission.GetProgression().enemiesKilled[0];
		Assert.Equal("CastleMelee 2", kills.type + " " + kills.count);
	}

	[Fact]
	public void OnlyItsMonsterAtTheQuestLevelCountsAndNeverPastTheGoal()
	{
		CacheMission.Init(KillMission("m1", 3, 3), new[] { KillMission("m2", 3, 3, false) });
		Mission running = CacheMission.GetMission("m1"), waiting = CacheMission.GetMission("m2");

		CacheMission.TryReportProgress(1, EnemyCharType.CastleHealer, 5);
		// Neither report moves the running mission: the first names the wrong monster, and the
		// second names the right one.
		CacheMission.TryReportProgress(1, EnemyCharType.CastleMelee, 2);
		Assert.Equal(0, running.CurrentAmount);

		CacheMission.TryReportProgress(5, EnemyCharType.CastleMelee, 3);
		// The running mission ends at its goal of 3, while the mission not yet accepted counts
		// nothing and stays ready to accept.
		Assert.Equal(3, running.CurrentAmount);
		Assert.Equal(0, waiting.CurrentAmount);
		Assert.Equal(CacheMission.MissionState.MissionReadyToAccept, waiting.State);
	}
}
