using UnityEngine;

/// <summary>
/// A character's main attack. It runs as an interruptable coroutine; a change of attack speed in
/// the middle of a cooldown rescales what is left of it.
/// </summary>
public class BasicAttackSkill : InterruptableSkill
{
	public virtual void RecalculateAttackSpeed(float lastASPD, float newASPD)
	{
		// Doubling the speed halves the remaining wait, e.g. 0.6 s left at 1 becomes 0.3 s at 2.
		if (onCooldown && newASPD > 0f)
		{
			ForceCooldown(CooldownTime * lastASPD / newASPD);
		}
	}
}
