/*
 * Provides the damage rules that concrete strategies share. Subclasses implement HitByCharacter.
 * CalculateAttackDamage fills a DamageInfos in a fixed order: it records the damage type, runs the
 * target's and then the aggressor's passive-skill hooks, and stores damage components rolled from
 * the aggressor's stats. The protected helpers later scale those values by the victim's
 * resistances, armor and elemental armor or weakness. Other helpers log combat events to the
 * memories of both sides, apply a short stagger and decide whether the hit is dodged.
 */
using UnityEngine;

public abstract class DamageStrategy
{
	#region Constantes
	protected const float PVP_DAMAGE_REDUCTION = 0.5f;
	/// <summary>
	/// These stagger lengths are picked in ApplyMiniStun: heroes get 0.2 and every other character
	/// gets 0.4.
	/// </summary>
	const float PLAYER_STUNED_TIME = 0.2f;
	const float NON_PLAYER_STUNED_TIME = 0.4f;
	#endregion

	public abstract bool HitByCharacter(CharController victim, CharController aggressor, float damageMultiplier, DamageType type);

	/// <summary>
	/// 伤害信息计算
	/// </summary>
	/// <param name="aggressor">攻击方</param>
	/// <param name="target">受击者</param>
	/// <param name="damageMultiplier">伤害系数</param>
	/// <param name="damageType">伤害类型</param>
	/// <param name="damageInfos">伤害信息</param>
	public void CalculateAttackDamage(CharController aggressor, CharController target, float damageMultiplier, 
		DamageType damageType, ref DamageInfos damageInfos)
	{
		damageInfos.damageType = damageType;

		//#被动技能类（物理，法技，闪避）伤害减免结算
		if (target != null && aggressor != null)
		{
			// The target's hook runs only when both sides exist. The aggressor's hook below has no
			// null check, so an aggressor is required while the target may be null.
			target.motionController.HeroSkillController.PassiveSkillControl.UpdatePreDamageTake(ref damageInfos, aggressor);
		}

		aggressor.motionController.HeroSkillController.PassiveSkillControl.UpdatePreDamageDone(ref damageInfos, target);

		DamageComponent[] damageComponents = aggressor.CurrentStats.damage.RollDamageComponents(damageMultiplier);

		foreach (DamageComponent dc in damageComponents)
		{
			// Spectral components take the aggressor's current element before they are stored, so
			// the armor step later sees a concrete element.
			if (dc.element == DamageElement.Spectral)
				dc.element = aggressor.status.GetDamageElement();
		}

		damageInfos.baseDamageComponents = damageComponents;
	}

	public void CalculateAttackDamage(CharController aggressor, Targetable target, float damageMultiplier, 
		DamageType damageType, ref DamageInfos damageInfos)
	{
		// The as cast gives null for a target that is not a character, so such targets skip the
		// target-side passive hook.
		if((target != null) && ((target as CharController) != null))
		{
			CalculateAttackDamage( aggressor, target as CharController, damageMultiplier, damageType, ref damageInfos );
		}
		else
		{
			// The cast on null selects the CharController overload, so this call does not resolve
			// back to itself.
			CalculateAttackDamage( aggressor, (CharController)null, damageMultiplier, damageType, ref damageInfos );	
		}
		
	}
	protected void ApplyResistancesToDamage(CharController victim, ref DamageInfos damageInfos)
	{
		StatSet status = victim.status.currentStats;

		// For example, a meleeResistence of 0.25 scales melee multipliers by 0.75, and a value of
		// 1 zeroes them. Any other damage type is left unchanged.
		switch (damageInfos.damageType)
		{
			case DamageType.Melee:
				damageInfos.baseDamageMultipliers *= 1.0f - status.meleeResistence;
				break;
			case DamageType.Projectile:
				damageInfos.baseDamageMultipliers *= 1.0f - status.projectileResistence;
				break;
			case DamageType.Spell:
				damageInfos.baseDamageMultipliers *= 1.0f - status.skillResistence;
				break;
		}
	}

	protected void ApplyArmorToDamage(CharController victim, ref DamageInfos damageInfos)
	{
		for (int i = 0; i < damageInfos.baseDamageComponents.Length; ++i)
		{
			DamageComponent dc = damageInfos.baseDamageComponents[i];
			// Neutral components are reduced by armor and elemental ones by elemental rules.
			// Components of any other element keep their multiplier.
			if (dc.element == DamageElement.Neutral)
			{
				dc.damageMultiplier *= CalculateDamageMultiplierFromArmor(victim);
			}
			else if (dc.element.IsElemental())
			{
				dc.damageMultiplier *= CalculateDamageMultiplierFromElementResistanceAndWeakness(victim, dc.element);
			}
		}
	}

	protected float CalculateDamageMultiplierFromArmor(CharController victim)
	{
		// Get the victim's armor
		float armorMultiplier;		
		
		// For example, armor 5000 gives a multiplier of 1.5 and damage times 0.667. A mounted
		// victim with armorBuff 0.5 gets 2.0 and half damage.
		float armor = victim.status.currentStats.armor;
		//Calculate the damage receive
		if ((victim.CharType == CharType.Mounted) && (victim.GetComponent<MountedMeleeAttackSkill>()))//判断是否坐骑状态
		{
			float armorMultiplierAlter = victim.GetComponent<MountedMeleeAttackSkill>().armorBuff;
			armorMultiplier = 1.0f + armorMultiplierAlter +(armor / 10000f);//判定：护甲/10000
		}
		else
		{
			armorMultiplier = 1.0f + (armor / 10000f);
		}
		
		
		return  (1.0f / armorMultiplier);
	}

	float CalculateDamageMultiplierFromElementResistanceAndWeakness(CharController victim, DamageElement aggressorElement)
	{
		// 英雄的元素护甲
		if (victim is Hero)
		{
			float armor = victim.status.GetElementalArmor(aggressorElement);
			// Heroes divide by 1000 rather than 10000, so elemental armor 500 gives 1.5 and damage
			// times 0.667.
			float armorMultiplier = 1.0f + (armor / 1000f);
			return 1f / armorMultiplier;
		}

		// 怪物的元素弱点
		if (victim.status.ElementWeakness != null)
		{
			// 伤害加成
			float weakness = victim.status.ElementWeakness[aggressorElement];
			// The weakness value is returned as the multiplier itself, so 1.5 means 50 percent
			// more damage.
			return weakness;		
		}

		// A non-hero with no weakness table takes the elemental damage unchanged.
		return 1.0f;
	}

	protected void MemoryLog(CharController victim, CharController enemy, float damage)
	{
		if (victim.HasMemory)
		{
			if(enemy != null)
			{
				victim.GetMemory().EventReport(new CombatEventDamage(Time.time, victim.X, 
					enemy.X, enemy.name, damage));

				if(enemy.HasMemory)
				{
					enemy.GetMemory().ReportLastAttack(
						new CombatEventAttack(
							Time.time, 
							enemy.X,
							damage
					));
				}
			}
			else
			{
				// With no known enemy, the event records NaN for the enemy position and "None" for
				// the name.
				victim.GetMemory().EventReport(new CombatEventDamage(Time.time, victim.X, 
					float.NaN, "None", damage));
			}
		}
	}

	protected void ApplyMiniStun(CharController c){
		if(c is Hero){
			c.ApplyStagger(PLAYER_STUNED_TIME);
		}else{
			c.ApplyStagger(NON_PLAYER_STUNED_TIME);
		}
	}

	protected bool DodgeChance(CharController victim, DamageType type)
	{
		// 闪避
		return victim.TryToDodge() || (type == DamageType.Spell && victim.status.currentStats.skillResistence >= 1f);
	}
}
