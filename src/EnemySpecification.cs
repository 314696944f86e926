/*
 * Describes one enemy entry by type, position, facing and level scaling, and turns a quest level
 * into that enemy's level.
 */
using UnityEngine;

[System.Serializable]
public class EnemySpecification {
	public EnemyCharType enemyType;
    public float levelWeight;
	public float levelFactor;

	public float x;
	public float direction;

	int enemyLevel = 1;
	
	public EnemySpecification() {}
	public EnemySpecification(EnemyCharType enemyType, int level, float x = 0f, int direction = 1) : this(enemyType, level, x, direction, 1f) {}
	public EnemySpecification(EnemyCharType enemyType, int level, float x, int direction, float levelWeight) {
		this.enemyType = enemyType;
		enemyLevel = level;
		this.x = x;
		this.direction = direction;
        this.levelWeight = levelWeight;
		levelFactor = 1.0f;
	}
	
	public int GetLevel(int questLvl) {
        int level = 1;

        // Barbarian types ignore their own level and levelFactor and scale only the quest level by
        // levelWeight; for example, quest level 5 with weight 0.5 gives 2.5, which
        // Mathf.RoundToInt rounds to the even value 2, above the floor of 1.
        if (IsBarbarian())
        {
            level = Mathf.Max(Mathf.RoundToInt(questLvl * levelWeight), 1);
        }
        else
        {
            // Other types multiply quest level, own level, factor and weight: quest 3, level 2,
            // factor 1 and weight 0.1 give 0.6, which rounds to 1.
            level = Mathf.Max(Mathf.RoundToInt(questLvl * enemyLevel * levelFactor * levelWeight), 1);
        }
	
		return level;
	}

    private bool IsBarbarian()
    {
        return enemyType == EnemyCharType.BarbarianArcher || enemyType == EnemyCharType.BarbarianCannoneer || enemyType == EnemyCharType.BarbarianHealer || enemyType == EnemyCharType.BarbarianMelee || enemyType == EnemyCharType.BarbarianMounted || enemyType == EnemyCharType.BarbarianPikeman || enemyType == EnemyCharType.BarbarianSummon || enemyType == EnemyCharType.BarbarianSummoner || enemyType == EnemyCharType.BarbarianWizard;
    }
}
