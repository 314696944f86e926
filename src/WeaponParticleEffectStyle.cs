using UnityEngine;

public enum WeaponParticleEffectStyle {
	/// <summary>
	/// Number must stay last; it counts the styles (12).
	/// </summary>
	Air,
	Electric,
	Fire,
	Ice,
	Poison,
	Spectral,
	Normal,
	Magic1,
	Magic2,
	Magic3,
	Magic4,
	Magic5,
	// The range of the non-elemental weapons' styles (Item), the one without a weapon first (MeleeAttackSkill).
	NonElementalFirst = Magic1,
	NonElementalLast = Magic5,
	Number
};
