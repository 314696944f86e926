/*
 * Registers itself with PrefabBank on wake and turns the inspector's enemy mappings into a lookup
 * by enemy type.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabBankModeCombatTutorial : MonoBehaviour
{
    public TutorialCombatCastleRoot tutorialCombatCastleRoot;

    public EnemyTypeToPrefabMapping[] enemies;
    private Dictionary<EnemyCharType, GameObject> enemyPrefabDict;

    public TowerArcher cannoneer;

    void Awake()
    {
        PrefabBank.Instance.SetModeTutorialCombat(this);

        enemyPrefabDict = new Dictionary<EnemyCharType, GameObject>();

        foreach (EnemyTypeToPrefabMapping etpm in enemies)
        {
            // Dictionary.Add throws on a duplicate type, so each type may appear only once in
            // enemies.
            enemyPrefabDict.Add(etpm.type, etpm.prefab);
        }
    }

    public GameObject GetEnemyPrefab(EnemyCharType type)
    {
        // An unmapped type throws KeyNotFoundException.
        return enemyPrefabDict[type];
    }
}
