/*
 * Instantiates the prefab for an enemy specification, initialises it with stats for its type at a
 * level taken from the current mode level, and places it on the terrain at x plus the
 * specification's offset. It then names it and sets its virtual depth, returning null when no
 * GameObject results.
 */
using UnityEngine;

public static class WaveCreator
{
	public static Enemy SpawnEnemy(EnemySpecification spec, float x)
	{
		GameObject enemyGO = Object.Instantiate(PrefabBank.Instance.GetEnemyPrefab(spec.enemyType)) as GameObject;
		
		if (enemyGO != null)
		{
			Enemy enemy = enemyGO.GetComponent<Enemy>() as Enemy;
			enemy.Init(CacheEnemies.GetStats(spec.enemyType, spec.GetLevel(LevelManager.GetInstance().modeDescriptor.level)));
			
			x += spec.x;

			enemy.transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(x);
			
			enemyGO.gameObject.name = enemy.EnemyType + " Lvl " + enemy.status.level;
            
            float virtualZ;
            if (enemy._useFixedVirtualZ)
            {
                virtualZ = enemy.virtualZPosition;
            }
            else
            {
                // The integer Range excludes 3, so layers are 0 to 2 and virtualZ falls in
                // 0.05-0.20, 0.30-0.45 or 0.55-0.70, e.g. layer 1 and value 0.5 give 0.375.
                int layerZ = UnityEngine.Random.Range(0, 3);
                virtualZ = (layerZ * 0.25f)+(UnityEngine.Random.value*0.15f)+0.05f;
            }
            
            enemy.modelContainer.SetVirtualZ(virtualZ);
			
			return enemy;
		}
		return null;
	}
}
