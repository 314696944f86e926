/*
 * Supplies enemy group patterns from an inspector array, either picked at random or found by asset
 * name.
 */
using UnityEngine;

public class PrefabBankStagePatterns : MonoBehaviour
{
	public RandomEnemyGroupPattern[] groupPatterns;

	public RandomEnemyGroupPattern GetRandomEnemyPattern()
	{
		if (groupPatterns.Length > 0)
		{
			return RandomExtended.Choice(groupPatterns);
		}
		else
		{
			// With no patterns configured, builds a new pattern with one entry: group class ANY,
			// weight 1, min and max amount 1, X range 0 to 0.
			RandomEnemyGroupPattern ret = ScriptableObject.CreateInstance<RandomEnemyGroupPattern>();
			ret.entries = new System.Collections.Generic.List<RandomEnemyGroupPatternEntry>();
			RandomEnemyGroupPatternEntry entry = new RandomEnemyGroupPatternEntry();
			entry.groupClass = RandomEnemyGroupClass.ANY;
			entry.levelWeight = 1;
			entry.minAmount = 1;
			entry.maxAmount = 1;
			entry.minX = 0.0f;
			entry.maxX = 0.0f;
			ret.entries.Add(entry);
			return ret;
		}
	}

	public RandomEnemyGroupPattern GetPattern(string patternName)
	{
		foreach (RandomEnemyGroupPattern pattern in groupPatterns)
		{
			if (pattern.name == patternName)
			{
				return pattern;
			}
		}

		// Returns null when no pattern has that name, including when the array is empty.
		return null;
	}
}
