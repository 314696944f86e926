/*
 * Static helpers that turn combat events into feedback on a character: pooled floating numbers,
 * hit reaction and tint, impact particles and weapon particle effects. Floating numbers appear
 * only when JumpingNumber.featureEnabled is set; damage numbers show on enemies and healing
 * numbers on non-enemies. InitializeWeaponParticleEffects fills a caller-owned list with created
 * effects, and DestroyWeaponParticleEffects releases them and empties it, so the two are used as a
 * pair around that list.
 */
using System.Collections.Generic;
using UnityEngine;
using io.fabrica.visualfx.particles;


public static class VisualEffectsDamageUtil
{
	public static void ShowMissFeedback(CharController owner)
	{
		if (JumpingNumber.featureEnabled)
		{
			JumpingNumber jump = VisualEffectsDamageUtil.CreateJumpingNumber();
			if (jump != null)
				jump.SetupEvade(owner.modelContainer.transform);
		}
		// The evade sound and the Miss message go out whether or not numbers are enabled; the
		// message needs no receiver.
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.evadeSFX, false);
		owner.SendMessage("Miss", SendMessageOptions.DontRequireReceiver);
	}
	
	public static void DamageVisualEffects(CharController owner, float damage, bool critical)
	{
		// The on-hit sound plays only when LifePercentageMax is below the owner's
		// OnHitSoundPercentage.
		if (owner._onHitSound != null && owner.status.LifePercentageMax < owner.OnHitSoundPercentage)
			owner.PlayOnHitSound();
		VisualEffectsDamageUtil.DamageVisualEffect(owner, damage, critical);
	}
	
	public static void PlayImpactEffect(Vector3 victimPosition, CharController aggressor)
	{
		WeaponParticleEffectStyle graphicEffect = WeaponParticleEffectStyle.Normal;
		// The Normal default is replaced at once by the weapon's style, Magic1 when there is no
		// weapon.
		graphicEffect = VisualEffectsDamageUtil.GetWeaponParticleStyle(aggressor);
		VisualEffect prefab = PrefabBank.Instance.GetImpactParticleEffectByStyle(graphicEffect);
		// Spawned one unit along negative z from the victim, at virtual Z 2 with a lifetime of 1.
		VisualEffectsUtil.CreateVFXOnPosition(prefab, victimPosition + Vector3.back, 2f, 1f);
	}
	
	public static void PlayImpactEffect(Vector3 victimPosition, DamageElement element)
	{
		WeaponParticleEffectStyle style = DamageSet.MapElementToParticleStyle(element);
		VisualEffect prefab = PrefabBank.Instance.GetImpactParticleEffectByStyle(style);
		VisualEffectsUtil.CreateVFXOnPosition(prefab, victimPosition + Vector3.back, 2f, 1f);
	}
	
	public static void HealingVisualEffect(CharController owner, float amountHealed, bool critical)
	{
		if (JumpingNumber.featureEnabled && !owner.isEnemy && amountHealed > 0f)
		{
			// Healing is rounded up for display: 2.1 shows as 3.
			int number = Mathf.CeilToInt(amountHealed);
			JumpingNumber jump = VisualEffectsDamageUtil.CreateJumpingNumber();
			if (jump != null)
				jump.SetupHealing(number, owner.modelContainer.transform);
		}
	}
	
	public static void InitializeWeaponParticleEffects(CharController owner, ref List<GameObject> visualEffects)
	{
		if (owner.inventory == null || owner.inventory.Weapon == null)
		{
			return;
		}
		Item weapon = owner.inventory.Weapon;
		WeaponParticleEffectStyle style = VisualEffectsDamageUtil.GetWeaponParticleStyle(owner);
		// Element styles, including Normal, and all archers and cannoneers use the pooled style
		// prefab, though Normal itself creates nothing. Wizards with any other style get a
		// tier-based default effect on each anchor. Any other character with a non-element style
		// gets nothing.
		if (VisualEffectsUtil.IsStyleElement(style) || owner.CharType == CharType.Archer || owner.CharType == CharType.Cannoneer)
		{
			if (style != WeaponParticleEffectStyle.Normal)
			{
				VisualEffect prefab = PrefabBank.Instance.GetWeaponParticleEffectByStyle(style, owner.CharType);
				VisualEffectSword sword = prefab.GetComponent<VisualEffectSword>();
				// A prefab carrying VisualEffectSword is attached along the sword rather than at
				// the weapon anchors.
				bool twoHanded = sword != null;
				VisualEffectsAlignment align = twoHanded ? VisualEffectsAlignment.WeaponSword : VisualEffectsAlignment.Weapon;
				VisualEffect[] createdFX = VisualEffectsUtil.CreateVFXOnTarget(prefab, owner, align, 0f);
				foreach (VisualEffect newFX in createdFX)
				{
					visualEffects.Add(newFX.gameObject);
				}
			}
		}
		else if (owner.CharType == CharType.Wizard)
		{
			// Tier is capped at the last entry: tier 5 with three prefabs uses index 2.
			int index = Mathf.Min(weapon.tierIndex, PrefabBank.Instance.particles.wizardDefaultWeapon.Length - 1);
			GameObject indexPrefab = PrefabBank.Instance.particles.wizardDefaultWeapon[index].gameObject;
			Transform[] anchors = owner.modelContainer.FindWeaponEffectAnchors();
			foreach (Transform anchor in anchors)
			{
				GameObject newWeapon = ObjectPool.instance.Create(indexPrefab);
				newWeapon.transform.parent = anchor;
				newWeapon.transform.localPosition = Vector3.zero;
				visualEffects.Add(newWeapon);
			}
		}
	}
	
	public static void DestroyWeaponParticleEffects(ref List<GameObject> visualEffects)
	{
		foreach (GameObject go in visualEffects)
		{
			if (go != null)
			{
				if (go.GetComponent<VisualEffectSword>() != null)
				{
					// Sword effects first get their detachable parts back; every object is then
					// deactivated and unparented, not destroyed.
					go.GetComponent<VisualEffectSword>().RecoverBaseDetachable();
				}
				go.SetActiveRecursively(false);
				go.transform.parent = null;
			}
		}
		// Emptying the list lets the next Initialize start from nothing.
		visualEffects.Clear();
	}
	
	public static WeaponParticleEffectStyle GetWeaponParticleStyle(CharController owner)
	{
		if (owner.inventory == null || owner.inventory.Weapon == null)
		{
			return WeaponParticleEffectStyle.Magic1;
		}
		return owner.inventory.Weapon.GetWeaponParticleEffectStyle();
	}
	
	private static void DamageVisualEffect(CharController owner, float damage, bool critical)
	{
		// Every damaged character plays its hit reaction and tint; only the number depends on
		// being an enemy.
		owner.animationController.OnHit();
		owner.modelContainer.TintModel();
		if (JumpingNumber.featureEnabled && owner.isEnemy)
		{
			JumpingNumber jump = VisualEffectsDamageUtil.CreateJumpingNumber();
			if (jump != null)
			{
				if (critical)
					jump.SetupDamageCritical(Mathf.CeilToInt(damage), owner.modelContainer.transform);
				else
					jump.SetupDamage(Mathf.CeilToInt(damage), owner.modelContainer.transform);
			}
		}
	}
	
	public static JumpingNumber CreateJumpingNumber()
	{
		// Pooled by name at the origin; returns null when the pool gives nothing.
		GameObject go = ObjectPool.instance.Create("JumpingNumber", Vector3.zero);
		if (go != null)
			return go.GetComponent<JumpingNumber>();
		return null;
	}
}
