using UnityEngine;

/// <summary>
/// Healing between characters: the healer rolls its damage as the heal, with critical and the
/// passives of both sides. A heal restores life only up to the healable part of the bar.
/// </summary>
public class HealStrategy
{
	public bool HealedByCharacter(CharController victim, CharController healer, float healMultiplier)
	{
		if (victim.IsDead())
		{
			return false;
		}
		HealInfos healInfos = new HealInfos();
		healInfos.Setup(healer.CurrentStats.damage.RollDamage(healMultiplier), healer.status.GetCriticalChance(), false);
		healInfos.criticalMultiplier = healer.CurrentStats.criticalDamage;
		healer.motionController.HeroSkillController.PassiveSkillControl.UpdatePreHealDone(ref healInfos, victim);
		victim.motionController.HeroSkillController.PassiveSkillControl.UpdatePreHealReceived(ref healInfos, healer);
		bool healed = TakeDirectHeal(victim, healInfos);
		healer.motionController.HeroSkillController.PassiveSkillControl.UpdatePosHealDone(ref healInfos, victim);
		victim.motionController.HeroSkillController.PassiveSkillControl.UpdatePosHealReceived(ref healInfos, healer);
		return healed;
	}

	public bool TakeDirectHeal(CharController victim, HealInfos healInfos)
	{
		if (victim.IsDead())
		{
			return false;
		}
		// Life lost long enough ago for the healable part to drain away can no longer be healed.
		float limit = Mathf.Min(victim.status.currentHealableLife, victim.status.currentStats.maxLife);
		float before = victim.status.currentLife;
		victim.status.currentLife = Mathf.Max(before, Mathf.Min(before + healInfos.CalculateFinalHeal(), limit));
		float healed = victim.status.currentLife - before;
		VisualEffectsDamageUtil.HealingVisualEffect(victim, healed, healInfos.critical);
		return healed > 0f;
	}
}
