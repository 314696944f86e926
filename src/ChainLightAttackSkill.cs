using UnityEngine;
using System.Collections;

/// <summary>
/// Wizard main attack: a bolt of the weapon's element leaves the staff and jumps from target to
/// target in the order given, one hop every chainTime, each hop a spell hit.
/// </summary>
public class ChainLightAttackSkill : BasicAttackSkill
{
	/// <summary>
	/// Fraction of the attack animation before the first bolt leaves; negative means half of it.
	/// </summary>
	public float initialDelay = -1f;

	private Targetable[] _targets;

	private float _chainTime;

	private void Start()
	{
		RegisterInterruptableCoroutine("ChainLightCoroutine");
	}

	/// <summary>
	/// Sets the chain for the next Use; null entries are skipped.
	/// </summary>
	public void ChainLighting(Targetable[] targets, float chainTime)
	{
		_targets = targets;
		_chainTime = chainTime;
	}

	public override bool Use()
	{
		if (_targets == null || !base.Use())
		{
			return false;
		}
		owner.StartCoroutine(ChainLightCoroutine(_targets, _chainTime));
		_targets = null;
		return true;
	}

	private IEnumerator ChainLightCoroutine(Targetable[] targets, float chainTime)
	{
		owner.animationController.Attack01(owner.status.currentStats.attackSpeed);
		// Slow attackers wait longer, fast ones never less than the clip's own timing.
		float aspd = Mathf.Clamp(1f, owner.status.currentStats.attackSpeed, 1f);
		float delay = owner.animationController.attack01.length / aspd * ((initialDelay < 0f) ? 0.5f : initialDelay);
		yield return new WaitForSeconds(delay);
		DamageElement element = owner.status.GetDamageElement();
		Transform from = owner.modelContainer.FindWeaponEffectAnchors()[0];
		foreach (Targetable target in targets)
		{
			if (owner.IsDead())
			{
				yield break;
			}
			if (target == null || target.IsDead())
			{
				continue;
			}
			GameObject boltPrefab = PrefabBank.Instance.wizardChain.GetPrefabForElement(element);
			if (boltPrefab != null)
			{
				owner.StartCoroutine(BoltCoroutine(boltPrefab, from, target.transform, chainTime));
			}
			yield return new WaitForSeconds(chainTime);
			if (target.HitByCharacter(owner, 1f, DamageType.Spell))
			{
				VisualEffectsUtil.CreateVFXOnTarget(PrefabBank.Instance.particles.wizardLightingTargetByElement.GetPrefabForElement(element), target, VisualEffectsAlignment.Center, 1f);
			}
			from = target.transform;
		}
	}

	/// <summary>
	/// The bolt grows toward the target for chainTime, then shrinks for as long again.
	/// </summary>
	private IEnumerator BoltCoroutine(GameObject boltPrefab, Transform from, Transform to, float chainTime)
	{
		GameObject boltObject = Object.Instantiate(boltPrefab) as GameObject;
		LightingBolt bolt = boltObject.GetComponent<LightingBolt>();
		float t = 0f;
		while (t < chainTime * 2f && from != null && to != null)
		{
			bolt.AnimPlane(from, to, t, chainTime, owner.modelContainer.transform.position.z);
			t += Time.deltaTime;
			yield return null;
		}
		Object.Destroy(boltObject);
	}
}
