/*
 * Maps a weapon particle style to the damage element of the same kind; Poison becomes Acid, and
 * any style not listed, such as Normal or Magic1, falls back to Neutral.
 */
using UnityEngine;


public static class WeaponParticleEffectStyleUtil
{
	public static DamageElement ToDamageElement(WeaponParticleEffectStyle style)
	{
		DamageElement element = DamageElement.Neutral;
		switch (style)
		{
		case WeaponParticleEffectStyle.Air:
			element = DamageElement.Air;
			break;
		case WeaponParticleEffectStyle.Electric:
			element = DamageElement.Electric;
			break;
		case WeaponParticleEffectStyle.Fire:
			element = DamageElement.Fire;
			break;
		case WeaponParticleEffectStyle.Ice:
			element = DamageElement.Ice;
			break;
		case WeaponParticleEffectStyle.Poison:
			element = DamageElement.Acid;
			break;
		case WeaponParticleEffectStyle.Spectral:
			element = DamageElement.Spectral;
			break;
		}
		return element;
	}
}
