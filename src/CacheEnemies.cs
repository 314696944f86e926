/*
 * Builds the enemy level progression from the table on the first GetStats call, then reuses it for
 * every later lookup by enemy type and level.
 */
using UnityEngine;

public class CacheEnemies
{
	private static LevelProgression _enemyLevelProgression;
	
	public CacheEnemies()
	{
	}
	
	public static CharStats GetStats(EnemyCharType type, int level)
	{
		if (_enemyLevelProgression == null)
			_enemyLevelProgression = TBTable.Info.EnemyAttributes.ToLevelProgression();
		
		return LevelProgressionPlayer.GetStats(_enemyLevelProgression, (int)type, level);
	}
}
