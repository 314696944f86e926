using UnityEngine;
using System.Collections;

/// <summary>
/// Main attack of drainers and summoners: a spell hit on the current target that heals the
/// caster by a share of the damage dealt, shown as a soul flying back to the caster.
/// </summary>
public class DrainLifeAttackSkill : BasicAttackSkill
{
	/// <summary>
	/// Share of the damage dealt that returns as life: the drain rate of the drain-life table.
	/// </summary>
	private float DrainRate
	{
		get
		{
			return TBTable.Info.Crafting.Params.DrainLife.drainrate;
		}
	}

	private void Start()
	{
		RegisterInterruptableCoroutine("DrainLifeCoroutine");
		if (owner.IsInBattle && !owner.IsPacifist)
		{
			ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.particles.summonerDrainLifeTarget.gameObject, 10);
			ObjectPool.instance.TryAddPoolElement(WeaponEffect().gameObject, 10);
		}
	}

	public override bool Use()
	{
		if (owner.mind.Target == null || !base.Use())
		{
			return false;
		}
		owner.StartCoroutine(DrainLifeCoroutine(owner.mind.Target));
		return true;
	}

	private VisualEffect WeaponEffect()
	{
		return owner.isEnemy ? PrefabBank.Instance.particles.summonerDrainLifeWeaponEnemy : PrefabBank.Instance.particles.summonerDrainLifeWeapon;
	}

	private IEnumerator DrainLifeCoroutine(Targetable target)
	{
		owner.animationController.Attack01(owner.status.currentStats.attackSpeed);
		VisualEffectsUtil.CreateVFXOnTarget(WeaponEffect(), owner, VisualEffectsAlignment.Weapon, 1f);
		float aspd = Mathf.Clamp(1f, owner.status.currentStats.attackSpeed, 1f);
		yield return new WaitForSeconds(owner.animationController.attack01.length / aspd / 2f);
		if (owner.IsDead() || target == null || target.IsDead())
		{
			yield break;
		}
		if (target.TryToDodge())
		{
			CharController dodger = target as CharController;
			if (dodger != null)
			{
				VisualEffectsDamageUtil.ShowMissFeedback(dodger);
			}
			yield break;
		}
		DamageInfos damageInfos = new DamageInfos();
		damageInfos.SetEvasion(false);
		damageInfos.SetCritical(owner.status.GetCriticalChance());
		damageInfos.criticalMultiplier = owner.CurrentStats.criticalDamage;
		DamageManager.Instance.CalculateMyDamage(owner, target, 1f, DamageType.Spell, ref damageInfos);
		float damage = target.TakeDamageOnArmor(damageInfos, DamageType.Spell, owner);
		HealInfos healInfos = new HealInfos();
		healInfos.baseHeal = damage * DrainRate;
		// The drained part may be healed even if it had already drained from the healable bar.
		owner.status.currentHealableLife = Mathf.Max(owner.status.currentHealableLife, Mathf.Min(owner.status.currentLife + healInfos.baseHeal, owner.status.currentStats.maxLife));
		DamageManager.Instance.TakeDirectHeal(owner, healInfos);
		VisualEffect soul = VisualEffectsUtil.CreateAndGetVFXOnTarget(PrefabBank.Instance.particles.summonerDrainLifeTarget, target, VisualEffectsAlignment.Center, 3f);
		SoulDrainedVisualEffect soulDrained = (soul != null) ? soul.GetComponent<SoulDrainedVisualEffect>() : null;
		if (soulDrained != null)
		{
			soul.transform.parent = null;
			soulDrained.Setup(Hierarchy.FindChildTransformByName(owner.modelContainer.transform, "ParticlePoint"));
		}
	}
}
