/*
 * Scales melee damage by missing life: with damageMultiplierAtZeroLife 2, half life gives 1.5, and
 * full life gives 1.
 */
using UnityEngine;

public class MountedMeleeAttackSkill : MeleeAttackSkill
{
	public float damageMultiplierAtZeroLife;
	public float armorBuff = 1f;

	protected override float GetDamageMultiplier ()
	{
		// damage increases linearly with lost heroLife
		float heroLife = owner.status.currentLife;
		float maxLife = owner.status.currentStats.maxLife;
		return Mathf.Lerp(damageMultiplierAtZeroLife, 1, heroLife / maxLife);
	}
}
