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
	Number
};
