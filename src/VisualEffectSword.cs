using UnityEngine;

/// <summary>
/// Two-handed weapon effect spanning the blade: the effect hangs from the weapon anchor while its
/// base part is detached onto the weapon's base point (ParticlePoint001), and taken back before the
/// effect returns to the pool.
/// </summary>
public class VisualEffectSword : MonoBehaviour
{
	public Transform _baseDetachable;

	public void Setup(CharController owner)
	{
		Hierarchy.ParentToAndResetLocals(base.transform, owner.modelContainer.FindWeaponEffectAnchors()[0]);
		if (_baseDetachable != null)
		{
			Transform weaponBase = Hierarchy.FindChildTransformByName(owner.modelContainer.transform, "ParticlePoint001");
			if (weaponBase != null)
			{
				Hierarchy.ParentToAndResetLocals(_baseDetachable, weaponBase);
			}
		}
	}

	public VisualEffect[] GetVisualEffects()
	{
		return new VisualEffect[]
		{
			GetComponent<VisualEffect>()
		};
	}

	public void RecoverBaseDetachable()
	{
		if (_baseDetachable != null)
		{
			Hierarchy.ParentToAndResetLocals(_baseDetachable, base.transform);
		}
	}
}
