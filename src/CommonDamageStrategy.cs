/*
 * Applies a character hit in a fixed order: a dead or untouchable victim, or a dodge, ends it with
 * no damage; otherwise the aggressor's damage is built, cut by the victim's resistances, armour
 * and the PVP factor, then taken from life. ApplyDamage is where every entry point here takes
 * life, and the public helpers reach it with or without the reductions and with or without an
 * aggressor.
 */
using UnityEngine;

/// <summary>
/// The damage rules for every hit between characters: dodge, critical roll, resistances, armour,
/// the PVP halving, then life loss with its feedback, memory and kill report.
/// </summary>
public class CommonDamageStrategy : DamageStrategy
{
	public override bool HitByCharacter(CharController victim, CharController aggressor, float damageMultiplier, DamageType type)
	{
		if (victim.IsDead() || victim.Untouchable)
		{
			return false;
		}
		// A dodge ends the hit before any damage is built, so no passive skill hook runs and false
		// is returned.
		if (DodgeChance(victim, type))
		{
			VisualEffectsDamageUtil.ShowMissFeedback(victim);
			return false;
		}
		DamageInfos damageInfos = new DamageInfos();
		damageInfos.SetEvasion(false);
		damageInfos.SetCritical(aggressor.status.GetCriticalChance());
		// A critical adds criticalDamage to the x1 multiplier, e.g. 0.5 hits for x1.5.
		damageInfos.criticalMultiplier = aggressor.CurrentStats.criticalDamage;
		CalculateAttackDamage(aggressor, victim, damageMultiplier, type, ref damageInfos);
		CalculateDamageTaken(victim, ref damageInfos, aggressor);
		ApplyDamage(victim, ref damageInfos, aggressor);
		ApplyMiniStun(victim);
		// Projectiles and spells play their own impact.
		if (type == DamageType.Melee)
		{
			VisualEffectsDamageUtil.PlayImpactEffect(victim.GetModelCenter(), aggressor);
		}
		return true;
	}

	public void CalculateDamageTaken(CharController victim, ref DamageInfos damageInfo, CharController enemy)
	{
		ApplyResistancesToDamage(victim, ref damageInfo);
		// An aggressor under ArmorPierce ignores the victim's armour.
		if (damageInfo.baseDamageComponents != null && (enemy == null || !enemy.HasBuff(EffectType.ArmorPierce)))
		{
			ApplyArmorToDamage(victim, ref damageInfo);
		}
		// The PVP factor applies only between two heroes in PVP or PVPCastle, and never when no
		// aggressor is given.
		if (enemy is Hero && victim is Hero && IsPVP())
		{
			damageInfo.baseDamageMultipliers *= PVP_DAMAGE_REDUCTION;
		}
	}

	public void ArmorTakeDamage(CharController victim, ref DamageInfos damageInfo)
	{
		// Without an aggressor, armour always applies and no PVP factor, hit timer, passive hook
		// or kill report follows.
		CalculateDamageTaken(victim, ref damageInfo, null);
		ApplyDamage(victim, ref damageInfo, null);
	}

	public float TakeDamage(CharController victim, float damage, bool critical, CharController enemy)
	{
		DamageInfos damageInfos = new DamageInfos();
		// The damage is taken as given, skipping resistances and armour; a non-null enemy still
		// gets the hooks and the kill report.
		damageInfos.Setup(damage, critical, false);
		return ApplyDamage(victim, ref damageInfos, enemy);
	}

	public float TakeDirectDamage(CharController victim, ref DamageInfos damageInfos)
	{
		return ApplyDamage(victim, ref damageInfos, null);
	}

	private float ApplyDamage(CharController victim, ref DamageInfos damageInfos, CharController enemy)
	{
		// Repeated here because TakeDamage, TakeDirectDamage and ArmorTakeDamage reach this
		// without the check in HitByCharacter.
		if (victim.IsDead() || victim.Untouchable)
		{
			return 0f;
		}
		if (damageInfos.evasion)
		{
			VisualEffectsDamageUtil.ShowMissFeedback(victim);
			return 0f;
		}
		float damage = damageInfos.CalculateFinalDamage();
		// Life never drops below zero; the full damage is still reported and returned.
		victim.status.currentLife = Mathf.Max(0f, victim.status.currentLife - damage);
		victim.status.NotifyDamage(damage);
		MemoryLog(victim, enemy, damage);
		VisualEffectsDamageUtil.DamageVisualEffects(victim, damage, damageInfos.critical);
		if (victim.modelContainer != null)
		{
			victim.modelContainer.TintModel();
		}
		if (enemy != null)
		{
			// The sign gives the aggressor's side: one to the victim's right gives 1, one to its
			// left gives -1.
			victim.HitTimer(Mathf.Sign(enemy.X - victim.X));
			enemy.motionController.HeroSkillController.PassiveSkillControl.UpdatePosDamageDone(ref damageInfos, victim);
			victim.motionController.HeroSkillController.PassiveSkillControl.UpdatePosDamageTake(ref damageInfos, enemy);
			// The kill is reported only when an aggressor is known.
			if (victim.status.currentLife <= 0f)
			{
				enemy.NotifyKill(victim);
			}
		}
		return damage;
	}

	private bool IsPVP()
	{
		LevelManager levelManager = LevelManager.GetInstance();
		return levelManager != null && levelManager.modeDescriptor != null && (levelManager.modeDescriptor.mode == IngameMode.PVP || levelManager.modeDescriptor.mode == IngameMode.PVPCastle);
	}
}
