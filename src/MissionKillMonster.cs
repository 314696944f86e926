/*
 * Counts defeats of one enemy type, parsed from the schema objective and read back through
 * EnemyType. TryReportProgress adds kills from quests at or above the minimum level. IsBattleValid
 * picks quest tiles where that enemy appears, and GetProgression reports the count under the
 * enemy's name.
 */
using UnityEngine;

public class MissionKillMonster : Mission
{
    public EnemyCharType EnemyType
    {
        get
        {
            return (EnemyCharType)_requiredEnum;
        }
    }

    public MissionKillMonster(SchemaMissionLogin sml, MissionReward reward) : base(sml, reward)
    {
        _requiredEnum = StringToEnemyCharType(sml.objective);
        _type = CacheMission.MissionType.KillMonster;
    }

    /// <summary>
    /// Enum.Parse throws if the objective names no EnemyCharType member.
    /// </summary>
    private EnemyCharType StringToEnemyCharType(string s)
    {
        var ect = (EnemyCharType)System.Enum.Parse(typeof(EnemyCharType), s);
        return ect;
    }

    public void TryReportProgress(EnemyCharType ect, int amount, int questLvl)
    {
        if (questLvl >= _questMinLvl && ect == EnemyType)
        {
            IncreaseAmount(amount);
        }
    }

    public override string Title
    {
        get
        {
            return "Defeat " + MissionHUDName.MonsterName(EnemyType) + "s";
        }
    }

    public override GameObject GetIcon(MissionIconBank mib)
    {
        return mib.GetIconForEnemy(EnemyType);
    }

    public override bool IsBattleValid(UpperTileInfo info)
    {
        UpperTileInfoQuest infoQuest = info as UpperTileInfoQuest;
        // Stages are compared exactly, without MissionCompleteQuest's Sub-stage grouping, and
        // Barbarian quests never count.
        return(infoQuest != null &&
            infoQuest.Level >= QuestMinLvl &&
            infoQuest.Stage == Enemy.GetEnemyStage(EnemyType) &&
            infoQuest.Mode != IngameMode.Barbarian);
    }

    public override MissionProgress GetProgression()
    {
        MissionProgress mp = new MissionProgress();

        // One entry is enough because the mission tracks a single enemy type.
        mp.enemiesKilled = new MissionProgress.ElementCount[1];

        mp.enemiesKilled[0] = new MissionProgress.ElementCount();
        mp.enemiesKilled[0].type = EnemyType.ToString();
        mp.enemiesKilled[0].count = _currentAmmount;

        return mp;
    }
}
