/*
 * Spawns pooled VisualEffect instances, either attached to a target or at a world position.
 * CreateVFXOnTarget dispatches by alignment. Body-relative alignments, and any target that isn't a
 * CharController, parent one instance to the target's effects transform at an offset; Weapon puts
 * one instance on each weapon anchor; WeaponSword hands setup to the instance's VisualEffectSword.
 * Every attached effect passes through SetupEffect, which applies the lifetime and prefab rotation
 * and plays only under an active parent. The position variants add a virtual-Z offset and can turn
 * the effect around for a negative direction.
 */
using UnityEngine;
using io.fabrica.visualfx.particles;


public static class VisualEffectsUtil
{
#region Generics

	public static VisualEffect CreateAndGetVFXOnTarget(VisualEffect prefab, Targetable target, VisualEffectsAlignment align, float lifeTime)
	{
		VisualEffect[] result = VisualEffectsUtil.CreateVFXOnTarget(prefab, target, align, lifeTime);
		// The first effect, or null when creation failed or produced none.
		if (result != null && result.Length > 0)
			return result[0];
		return null;
	}
	
	public static VisualEffect[] CreateVFXOnTarget(VisualEffect prefab, Targetable target, VisualEffectsAlignment align, float lifeTime)
	{
		CharController charControllerTarget = target as CharController;
		// The CharController test comes first, so a non-character target with a weapon alignment
		// takes the simple path and, hitting the default case of the offset switch, sits at its
		// effects parent's origin.
		if (align == VisualEffectsAlignment.Feet || align == VisualEffectsAlignment.Center || align == VisualEffectsAlignment.Head || align == VisualEffectsAlignment.AboveHead || charControllerTarget == null)
		{
			return VisualEffectsUtil.CreateVFXOnTargetWithSimpleAlign(prefab, target, align, lifeTime);
		}
		else if (align == VisualEffectsAlignment.Weapon)
		{
			return VisualEffectsUtil.CreateVFXOnTargetWithWeaponAlign(prefab, charControllerTarget, lifeTime);
		}
		else if (align == VisualEffectsAlignment.WeaponSword)
		{
			return VisualEffectsUtil.CreateVFXOnTargetWithWeaponSwordAlign(prefab, charControllerTarget, lifeTime);
		}
		Debug.LogError("Unknown align " + align);
		return null;
	}
	
	private static VisualEffect[] CreateVFXOnTargetWithSimpleAlign(VisualEffect prefab, Targetable target, VisualEffectsAlignment align, float lifeTime)
	{
		VisualEffect visualEffect = VisualEffectsUtil.GetEffectInstance(prefab);
		if (visualEffect == null)
		{
			return null;
		}
		visualEffect.transform.parent = target.GetEffectsParentTransform();
		visualEffect.transform.localPosition = VisualEffectsUtil.GetLocalPositionForTargetAndAlignment(target, align);
		VisualEffectsUtil.SetupEffect(visualEffect, prefab, lifeTime);
		return new VisualEffect[]
		{
			visualEffect
		};
	}
	
	private static VisualEffect[] CreateVFXOnTargetWithWeaponAlign(VisualEffect prefab, CharController charControllerTarget, float lifeTime)
	{
		Transform[] transforms = charControllerTarget.modelContainer.FindWeaponEffectAnchors();
		// Sized to the anchor count, so no anchors gives an empty array; null is returned as soon
		// as one instance can't be obtained.
		VisualEffect[] result = new VisualEffect[transforms.Length];
		int arrayIndex = 0;
		foreach (Transform tr in transforms)
		{
			VisualEffect visualEffect = VisualEffectsUtil.GetEffectInstance(prefab);
			if (visualEffect == null)
			{
				return null;
			}
			visualEffect.transform.parent = tr;
			VisualEffectForceRelativeZ es = visualEffect.GetComponent<VisualEffectForceRelativeZ>();
			if (es == null)
			{
				// The effect gets a VisualEffectForceRelativeZ tied to the model container if it
				// lacks one; scale is then reset to one under the anchor.
				es = visualEffect.gameObject.AddComponent<VisualEffectForceRelativeZ>();
			}
			es.relativeTo = charControllerTarget.modelContainer.transform;
			visualEffect.transform.localScale = Vector3.one;
			result[arrayIndex++] = visualEffect;
			VisualEffectsUtil.SetupEffect(visualEffect, prefab, lifeTime);
		}
		return result;
	}
	
	private static VisualEffect[] CreateVFXOnTargetWithWeaponSwordAlign(VisualEffect prefab, CharController charControllerTarget, float lifeTime)
	{
		VisualEffect visualEffect = VisualEffectsUtil.GetEffectInstance(prefab);
		if (visualEffect == null)
		{
			return null;
		}
		VisualEffectSword sword = visualEffect.GetComponent<VisualEffectSword>();
		// The prefab must carry VisualEffectSword; the returned array is whatever effects the
		// sword reports, not just this instance.
		sword.Setup(charControllerTarget);
		VisualEffectsUtil.SetupEffect(visualEffect, prefab, lifeTime);
		return sword.GetVisualEffects();
	}
	
	private static VisualEffect GetEffectInstance(VisualEffect prefab)
	{
		if (prefab != null)
		{
			// Null prefab or an empty pool result gives null.
			GameObject go = ObjectPool.instance.Create(prefab.gameObject, Vector3.zero);
			if (go != null)
			{
				return go.GetComponent<VisualEffect>();
			}
		}
		return null;
	}
	
	private static void SetupEffect(VisualEffect visualEffect, VisualEffect prefab, float lifeTime)
	{
		visualEffect.Setup(lifeTime, prefab.transform.rotation);
		// An effect under an inactive or missing parent is only cleared, not played.
		if (visualEffect.transform.parent != null && visualEffect.transform.parent.gameObject.active)
		{
			visualEffect.ClearAndPlay();
		}
		else
		{
			visualEffect.Clear();
		}
	}
	
	private static Vector3 GetLocalPositionForTargetAndAlignment(Targetable target, VisualEffectsAlignment align)
	{
		float backOffset = 0.2f;
		Vector3 targetLocalPosition = target.GetModelLocalPosition();
		switch (align)
		{
		case VisualEffectsAlignment.AboveHead:
			// With height 2 and model local position zero: AboveHead (0, 2.2, −0.2), Head (0, 2,
			// −0.2), Center (0, 1, −0.2), Feet (0, 0, −0.2). Every body alignment is pushed 0.2
			// toward negative z; weapon alignments get zero.
			return Vector3.back * backOffset + targetLocalPosition + Vector3.up * (target.GetHeight() + 0.2f);
		case VisualEffectsAlignment.Head:
			return Vector3.back * backOffset + targetLocalPosition + Vector3.up * target.GetHeight();
		case VisualEffectsAlignment.Center:
			return Vector3.back * backOffset + targetLocalPosition + Vector3.up * target.GetHeight() / 2f;
		case VisualEffectsAlignment.Feet:
			return Vector3.back * backOffset + targetLocalPosition;
		default:
			return Vector3.zero;
		}
	}
#endregion
#region For Positions
	
	public static VisualEffect CreateVFXOnPosition(VisualEffect prefab, Vector3 position, float virtualZ, float lifeTime)
	{
		return VisualEffectsUtil.CreateVFXOnPosition(prefab, position, virtualZ, lifeTime, 1);
	}
	
	public static VisualEffect CreateVFXOnPosition(VisualEffect prefab, Vector3 position, float virtualZ, float lifeTime, int direction)
	{
		// The virtual Z value is turned into a world offset by ModelContainer before spawning.
		Vector3 virtualizedPosition = position + ModelContainer.GetVirtualZOffset(virtualZ);
		return VisualEffectsUtil.CreateVFXOnPosition(prefab, virtualizedPosition, lifeTime, direction);
	}
	
	public static VisualEffect CreateVFXOnPosition(VisualEffect prefab, Vector3 position, float lifeTime)
	{
		return CreateVFXOnPosition(prefab, position, lifeTime, 1);
	}

	public static VisualEffect CreateVFXOnPosition(VisualEffect prefab, Vector3 position, float lifeTime, int direction)
	{
		// prefab must not be null here, since its gameObject is read directly.
		GameObject go = ObjectPool.instance.Create(prefab.gameObject, position);
		if (go != null)
		{
			VisualEffect visualEffect = go.GetComponent<VisualEffect>();
			visualEffect.transform.rotation = Quaternion.identity;
			Quaternion lookRotation = prefab.transform.rotation;
			if (direction < 0)
			{
				// A negative direction turns the prefab's rotation 180° about Y; zero or positive
				// keeps it as is.
				lookRotation = Quaternion.AngleAxis(180f, Vector3.up) * lookRotation;
			}
			visualEffect.Setup(lifeTime, lookRotation);
			visualEffect.ClearAndPlay();
			return visualEffect;
		}
		return null;
	}
#endregion
#region Utility
	
	public static Vector3 GetPositionForTargetAndAlignment(Targetable target, VisualEffectsAlignment align)
	{
		// World position is the target's transform position plus the alignment offset.
		return target.transform.position + VisualEffectsUtil.GetLocalPositionForTargetAndAlignment(target, align);
	}
	
	public static bool IsStyleElement(WeaponParticleEffectStyle style)
	{
		// Normal and the five elements qualify; Air and the Magic styles do not.
		return style == WeaponParticleEffectStyle.Normal || style == WeaponParticleEffectStyle.Electric || style == WeaponParticleEffectStyle.Fire || style == WeaponParticleEffectStyle.Ice || style == WeaponParticleEffectStyle.Poison || style == WeaponParticleEffectStyle.Spectral;
	}
#endregion
}
