/*
 * Gathers one heal's inputs in public fields, which start at neutral values (multipliers 1,
 * bonuses 0), and combines them into a heal of at least minimumHeal.
 */
using UnityEngine;

public class HealInfos {
	public const float minimumHeal = 1f;

	public bool critical;
	public bool criticalCalculated;
	public float baseHeal;
	public float baseHealMultipliers;
	public float baseHealBonus;
	public float finalHealMutiplier;
	public float finalHealBonus;
	public float criticalMultiplier;

	public HealInfos() {
		critical = false;
		criticalCalculated = false;
		baseHeal = 0f;
		baseHealMultipliers = 1f;
		baseHealBonus = 0f;
		finalHealMutiplier = 1f;
		finalHealBonus = 0f;
		criticalMultiplier = 1f;
	}

	public void Setup(float healDone, bool critical, bool evasion) {
		SetCritical(critical);
		baseHeal = healDone;
	}

	public HealInfos Copy() {
		return (HealInfos)MemberwiseClone();
	}

	public void SetCritical(bool crit) {
		critical = crit;
		criticalCalculated = true;
	}

	public float CalculateFinalHeal() {
		// A critical heal adds criticalMultiplier into finalHealMutiplier itself, so every later
		// call adds it again. For example, base 10, multipliers 1.5, bonus 5, a critical
		// multiplier of 1 and a critical hit give (15 + 5) × 2 = 40.
		if (critical) {
			finalHealMutiplier += criticalMultiplier;
		}

		float heal = (baseHeal * baseHealMultipliers + baseHealBonus) * finalHealMutiplier + finalHealBonus;
		return Mathf.Max(heal, minimumHeal);
	}
}
