using UnityEngine;

public enum VisualEffectsAlignment {
	Feet,
	Center,
	Head,
	AboveHead,
	/// <summary>
	/// Weapon has no automatic placement; a script must set it.
	/// </summary>
	Weapon,		// It has to be manually assigned by a script
	WeaponSword
};
