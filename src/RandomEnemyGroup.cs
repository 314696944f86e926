/*
 * Builds randomized enemy groups for a stage. Create loads the stage's pattern bank once from the
 * asset bundle and caches it per Stage. It then picks a named or random RandomEnemyGroupPattern,
 * which turns its entries into EnemySpecification items drawn from the stage's enemy-type pool;
 * CreateBoss instead yields a single boss spec. Each Sub stage shares its main stage's enemy pool,
 * boss and bank asset name. The two MonoBehaviours at the end spawn a group through the level's
 * mode controller when their spawn flag is ticked.
 */
using UnityEngine;
using System.Collections.Generic;

public static class RandomEnemyGroup
{
	/// <summary>
	/// Enemy-type pools per stage theme; class-based pattern entries pick from these pools by
	/// position after shuffling.
	/// </summary>
	public static readonly EnemyCharType[] darknessEnemyTypes = new EnemyCharType[]{
		EnemyCharType.DarknessDrainLife, 
		EnemyCharType.DarknessMounted, 
		EnemyCharType.DarknessNecromancer, 
		EnemyCharType.DarknessShortRanged, 
		EnemyCharType.DarknessSummoner, 
	};
	public static readonly EnemyCharType[] castleEnemyTypes = new EnemyCharType[]{
		EnemyCharType.CastleHealer, 
		EnemyCharType.CastleMelee, 
		EnemyCharType.CastleMounted, 
		EnemyCharType.CastleShortRanged, 
	};
	public static readonly EnemyCharType[] forestEnemyTypes = new EnemyCharType[]{
		EnemyCharType.ForestArcher, 
		EnemyCharType.ForestCannon, 
		EnemyCharType.ForestHealer, 
		EnemyCharType.ForestShortRanged, 
	};
	public static readonly EnemyCharType[] iceEnemyTypes = new EnemyCharType[]{
		EnemyCharType.IceLandHealer, 
		EnemyCharType.IceLandRanged, 
		EnemyCharType.IceLandShortRanged, 
		EnemyCharType.IceLandSummoner, 
	};
	public static readonly EnemyCharType[] mountainEnemyTypes = new EnemyCharType[]{
		EnemyCharType.MountainHealer, 
		EnemyCharType.MountainMelee, 
		EnemyCharType.MountainSummoner, 
		EnemyCharType.MountainMounted, 
	};

	/// <summary>
	/// Cache of pattern banks keyed by Stage; a main stage and its Sub variant are cached under
	/// separate keys even though they load the same asset.
	/// </summary>
	private static Dictionary<Stage, PrefabBankStagePatterns> patternsDict =
		new Dictionary<Stage, PrefabBankStagePatterns>();

	/// <summary>
	/// Returns null for any stage not listed, and Create passes that result straight to the
	/// pattern.
	/// </summary>
	public static EnemyCharType[] GetCharTypesForStage(Stage stage)
	{
		switch (stage)
		{
			case Stage.Castle:
				return castleEnemyTypes;
			case Stage.Darkness:
			case Stage.DarknessSub:
				return darknessEnemyTypes;
			case Stage.Forest:
			case Stage.ForestSub:
				return forestEnemyTypes;
			case Stage.IceLand:
			case Stage.IceLandSub:
				return iceEnemyTypes;
			case Stage.Mountain:
			case Stage.MountainSub:
				return mountainEnemyTypes;
			default:
				return null;
		}
	}

	/// <summary>
	/// Falls back to NotEnemyType for unlisted stages.
	/// </summary>
	public static EnemyCharType GetBossForStage(Stage stage)
	{
		switch (stage)
		{
			case Stage.Castle:
				return EnemyCharType.CastleBoss;
			case Stage.Darkness:
			case Stage.DarknessSub:
				return EnemyCharType.DarknessBoss;
			case Stage.Forest:
			case Stage.ForestSub:
				return EnemyCharType.ForestBoss;
			case Stage.IceLand:
			case Stage.IceLandSub:
				return EnemyCharType.IceLandBoss;
			case Stage.Mountain:
			case Stage.MountainSub:
				return EnemyCharType.MountainBoss;
			default:
				return EnemyCharType.NotEnemyType;
		}
	}

	public static EnemyGroup Create(Stage stage, int level, int direction)
	{
		PrefabBankStagePatterns bank = GetPrefabBankStagePattern(stage);
		RandomEnemyGroupPattern pattern = bank.GetRandomEnemyPattern();
		return pattern.GetEnemyGroup(GetCharTypesForStage(stage), level, direction);
	}

	public static EnemyGroup Create(Stage stage, int level, int direction, string patternName)
	{
		PrefabBankStagePatterns bank = GetPrefabBankStagePattern(stage);
		// An empty name selects a random pattern, just as the three-argument overload does.
		RandomEnemyGroupPattern pattern = (patternName != string.Empty) ? bank.GetPattern(patternName) : bank.GetRandomEnemyPattern();
		return pattern.GetEnemyGroup(GetCharTypesForStage(stage), level, direction);
	}

	public static EnemyGroup CreateBoss(Stage stage, int level, int direction)
	{
		EnemyGroup group = new EnemyGroup ();
		// The boss spec sits at x 0 with level weight 1.
		group.enemySpecifications.Add(new EnemySpecification(GetBossForStage(stage), level, 0, direction, 1));
		return group;
	}

	/// <summary>
	/// Loads the bank prefab from the currently loaded bundle on the first request for a stage,
	/// then returns the cached component on later requests.
	/// </summary>
	private static PrefabBankStagePatterns GetPrefabBankStagePattern(Stage stage)
	{
		if (patternsDict.ContainsKey(stage))
		{
			return patternsDict[stage];
		}
		GameObject bankPrefab = AssetBundleManager.Instance.LoadedBundle.Load("EnemyPatterns/" + GetStageName(stage) + "PatternBank") as GameObject;
		PrefabBankStagePatterns bank = bankPrefab.GetComponent<PrefabBankStagePatterns>();
		patternsDict[stage] = bank;
		return patternsDict[stage];
	}

	private static string GetStageName(Stage stage)
	{
		switch (stage)
		{
			case Stage.Castle:
				return "Castle";
			case Stage.Darkness:
			case Stage.DarknessSub:
				return "Darkness";
			case Stage.Forest:
			case Stage.ForestSub:
				return "Forest";
			case Stage.IceLand:
			case Stage.IceLandSub:
				return "IceLand";
			case Stage.Mountain:
			case Stage.MountainSub:
				return "Mountain";
		}
		// Stages without a mapping use their enum name.
		return stage.ToString();
	}
}

/// <summary>
/// One pattern slot: how many enemies to place, the x span they are spread over, how their type is
/// chosen, and their share of level weight.
/// </summary>
[System.Serializable]
public class RandomEnemyGroupPatternEntry
{
	public int minAmount;
	public int maxAmount;
	public float minX;
	public float maxX;
	public RandomEnemyGroupClass groupClass;
	public EnemyCharType enemyType = EnemyCharType.NotEnemyType;
	public float levelWeight;
}

public class RandomEnemyGroupPattern : ScriptableObject
{
	public List<RandomEnemyGroupPatternEntry> entries;

	/// <summary>
	/// Rolls a count per entry and normalizes weights. It then emits one EnemySpecification per
	/// enemy, with x spread across the entry's range and mirrored by direction.
	/// </summary>
	public EnemyGroup GetEnemyGroup (EnemyCharType[] charTypes, int groupLevel, int direction)
	{
		int[] entriesCount = new int[entries.Count];
		for (int i = 0; i < entries.Count; ++i)
		{
			// Unity's integer Random.Range excludes the max, so the count lies in minAmount to
			// maxAmount - 1; equal bounds give exactly minAmount.
			entriesCount[i] = Random.Range (entries[i].minAmount, entries[i].maxAmount);
		}

		float sumWeightMultSquare = 0f;
		for (int i = 0; i < entries.Count; ++i)
		{
			sumWeightMultSquare += entriesCount[i] * entries[i].levelWeight *  entries[i].levelWeight;
		}
		
		// Scales weights so the squared weights of all emitted enemies sum to 3. Example: counts 2
		// and 1 with weights 1 and 2 give a sum of 2 + 4 = 6 and a totalWeight of sqrt(0.5) ≈
		// 0.707. The final weights are 0.707, 0.707 and 1.414, whose squares sum to 3.
		float totalWeight = Mathf.Sqrt (3f / sumWeightMultSquare);

		// Shuffled once per group, so entries with the same class share one type within a group
		// but may differ between groups.
		EnemyCharType[] validEnemyTypes = charTypes.Shuffle<EnemyCharType>();

		EnemyGroup group = new EnemyGroup ();
		
		for (int patternIndex = 0; patternIndex < entries.Count; ++patternIndex)
		{
			RandomEnemyGroupPatternEntry pattern = entries[patternIndex];
			int count = entriesCount[patternIndex];
			for (int i = 0; i < count; ++i)
			{
				float x = 0;
				if (count > 1)
				{
					// Even spacing that includes both ends: minX 0, maxX 4 and count 3 give 0, 2
					// and 4.
					x = pattern.minX + i * (pattern.maxX - pattern.minX) / (count - 1);
				} else {
					// A single enemy goes to the middle of the range.
					x = (pattern.minX + pattern.maxX) / 2;
				}
				EnemyCharType type;
				if (pattern.groupClass == RandomEnemyGroupClass.ANY)
				{
					type = validEnemyTypes.Choice();
				} else if (pattern.groupClass == RandomEnemyGroupClass.PRESET) 
				{
					type = pattern.enemyType;
				} else {
					// Any other class value v maps to shuffled slot v - 1.
					int index = ((int) (pattern.groupClass)) - 1;
					type = validEnemyTypes[index];
				}
				// Multiplying x by direction mirrors the layout when direction is -1.
				group.enemySpecifications.Add (new EnemySpecification(type, 1, x * direction, direction, totalWeight * pattern.levelWeight));	
			}			
		}

		return group;
	}

}

public class TestSpawnCharacter : MonoBehaviour
{	
	public bool spawn = false;
	public int walkDirection;	
	public EnemyGroup enemyGroup;

	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
		spawn = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (spawn)
		{
			// Spawns the Inspector-assigned group at this object's x; clearing the flag afterwards
			// makes each tick of the flag spawn once.
			LevelManager.GetInstance().modeController.SpawnAndAddGroup(enemyGroup, this.transform.position.x, true);
			spawn = false;
		}
	}
}

public class TestSpawnRandomGroup : MonoBehaviour
{
	public bool spawn = false;
	public int level;
	public int walkDirection;
	public Stage stage;

	// Use this for initialization
	void Start ()
	{
		spawn = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (spawn)
		{
			// Builds a random group for the chosen stage with direction -1 and spawns it at this
			// object's x.
			EnemyGroup group = RandomEnemyGroup.Create(stage, level, -1);
			LevelManager.GetInstance().modeController.SpawnAndAddGroup(group, this.transform.position.x, true);
			spawn = false;
		}
	}
}
