/*
 * Holds serializable enemy specifications and spawns one enemy per entry at position x via
 * WaveCreator, returning them in list order.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyGroup {

	public List<EnemySpecification> enemySpecifications;

	public EnemyGroup() {
		enemySpecifications = new List<EnemySpecification>();
	}
	
	public List<Enemy> Spawn(float x) {
		List<Enemy> enemies = new List<Enemy>();
		foreach (EnemySpecification enemySpec in enemySpecifications) {
			enemies.Add(WaveCreator.SpawnEnemy(enemySpec, x));
		}
		return enemies;
	}
}
