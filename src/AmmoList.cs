/*
 * Maps projectile prefabs to their explosion effect and buff using an inspector-filled array. Both
 * lookups scan the array in order and return the first entry whose projectile equals the argument.
 * When nothing matches they log a warning and return a fallback: null or EffectType.Invalid.
 */
using UnityEngine;

public class AmmoList : MonoBehaviour
{
	[System.Serializable]
	public class ExplosiveProjectilePrefab
	{
		public GameObject projectile;
		public VisualEffect explosion;
		public EffectType buff;
	}

	public ExplosiveProjectilePrefab[] ammoObjects;

	public VisualEffect GetVisualEffectForProjectile(GameObject projectile)
	{
		foreach (ExplosiveProjectilePrefab item in ammoObjects)
		{
			if (item.projectile == projectile)
			{
				return item.explosion;
			}
		}

		Debug.LogWarning("VFX not found!");
		return null;
	}

	public EffectType GetBuffForProjectile(GameObject projectile)
	{
		foreach (ExplosiveProjectilePrefab item in ammoObjects)
		{
			if (item.projectile == projectile)
			{
				return item.buff;
			}
		}

		Debug.LogWarning("Buff not found!");
		return EffectType.Invalid;
	}
}
