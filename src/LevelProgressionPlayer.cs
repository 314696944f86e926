/*
 * Looks up base stats for a player or enemy type at a given level. The enum value indexes the
 * chars array of the matching progression asset, and that entry yields the stat set for the level.
 */
using UnityEngine;

public static class LevelProgressionPlayer
{
	public static CharStats GetCharStats(CharType type, int level)
	{
		return GetStats(PrefabBankLevelProgression.Instance.levelProgressionPlayer, (int) type, level);
	}

	public static CharStats GetEnemyStats(EnemyCharType type, int level)
	{
		return GetStats(PrefabBankLevelProgression.Instance.levelProgressionEnemy, (int) type, level);
	}

    public static CharStats GetStats(LevelProgression lp, int type, int level)
    {
        CharLevelProgression clp= lp.chars[type];
        return clp.GetBaseStatSetAtLevel(level);
    }
}
