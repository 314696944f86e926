using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Heals the current target with a short delay after the attack animation starts; effects play even
/// when the target is already at full life.
/// </summary>
public class HealTargetSkill : BasicAttackSkill
{

	public bool interruptable = false;
	public bool IsHealing;

	private VisualEffect targetVFXPrefab;

	//constructor
	public HealTargetSkill () : base()
	{
	}

	public override bool Use ()
	{
		if (!base.Use())
		{
			return false;
		}

		// The target is captured now, so a later change of the mind's target does not redirect
		// this heal.
		StartCoroutine(HealCoroutine(owner.mind.Target));
		return true;
	}


	public void Start()
	{
		// The name string must match the coroutine method name exactly, or interruption will not
		// find it.
		RegisterInterruptableCoroutine("HealCoroutine");


		// Preload VFX
		if (owner.IsInBattle && !owner.IsPacifist)
		{
			// Enemy healers use a separate target effect; targetVFXPrefab stays null outside
			// battle or for pacifists.
			if (owner.isEnemy){
				targetVFXPrefab = PrefabBank.Instance.particles.healerHealTargetEnemy;
			}else{
				targetVFXPrefab = PrefabBank.Instance.particles.healerHealTarget;
			}

			// weapon VFX
			ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.particles.healerHealWeapon.gameObject, 10);
			// target VFX
			ObjectPool.instance.TryAddPoolElement(targetVFXPrefab.gameObject, 10);
		}
	}
	

	IEnumerator HealCoroutine(Targetable target)
	{
		// wait 1 frame to accomodate yield returns in Attack1 and Attack2 scripts
		yield return null;
		
		// start attack animation
		owner.animationController.Attack01(owner.status.currentStats.attackSpeed);
		
		// Fixed delay that does not scale with attack speed, unlike the melee and ranged skills.
		float maxTime = 0.05f;
		yield return new WaitForSeconds(maxTime);

		//create visual effects
		CreateVisualEffects(target);

		// apply healing
		if (target.GetLifePercentage () < 1f) {
			DoLogicalHealing(target);
		}
	}
	
	public void CreateVisualEffects(Targetable target)
	{
		// weapon VFX on the healer
		VisualEffectsUtil.CreateVFXOnTarget(PrefabBank.Instance.particles.healerHealWeapon, owner, VisualEffectsAlignment.Weapon, 5f);

		// heal VFX on the target
		VisualEffectsUtil.CreateVFXOnTarget(targetVFXPrefab, target, VisualEffectsAlignment.Center, 2f);
	}

	/// <summary>
	/// 1f is the heal multiplier passed through; scaling lives in HealedByCharacter.
	/// </summary>
	private void DoLogicalHealing(Targetable target)
	{
		// HEAL
		target.HealedByCharacter(owner, 1f);
	}
}
