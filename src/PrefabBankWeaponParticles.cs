/*
 * Maps weapon particle styles to sword, other, impact and ranged impact effects. One lookup takes
 * a style directly, and another derives the style from a passive skill count.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponParticleEffectStyleMapping
{
	public WeaponParticleEffectStyle style;
	public VisualEffect prefabSword;
	public VisualEffect prefabOther;
	public VisualEffect prefabImpact;
	public VisualEffect prefabRangedImpact;
}

[Serializable]
public class PrefabBankWeaponParticles
{
	public WeaponParticleEffectStyleMapping[] particles = null;

	public WeaponParticleEffectStyleMapping GetMappingForPassiveSkillCount(int count)
	{
		// the first 7 styles are not being used yet so skip them.
		WeaponParticleEffectStyle style = (WeaponParticleEffectStyle)(7 + Mathf.Clamp(count, 0, count - 1));
		return GetMappingByStyle(style);
	}

	public WeaponParticleEffectStyleMapping GetMappingByStyle(WeaponParticleEffectStyle style)
	{
		// Returns null when no mapping has that style.
		return Array.Find(particles, (WeaponParticleEffectStyleMapping x) => x.style == style);
	}
}
