/*
 * Builds a lookup from enemy type to prefab out of the inspector array in Awake, then registers
 * with PrefabBank.Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabBankStage : MonoBehaviour
{
	public Stage stage;

	public EnemyTypeToPrefabMapping[] enemies;
	Dictionary<EnemyCharType, GameObject> enemyPrefabDict;

	private void Awake()
	{
		enemyPrefabDict = new Dictionary<EnemyCharType, GameObject>();
		for (int i = 0; i < enemies.Length; i++)
		{
			// Indexer assignment means a later duplicate type overwrites an earlier one instead of
			// throwing.
			enemyPrefabDict[enemies[i].type] = enemies[i].prefab;
		}
		PrefabBank.Instance.SetEnemiesBank(this);
	}

	public GameObject GetEnemyPrefab(EnemyCharType type)
	{
		return enemyPrefabDict[type];
	}
}
