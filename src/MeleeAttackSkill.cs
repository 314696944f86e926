/*
 * Runs a melee swing. Use passes through the base skill's gate and starts DoDamageCoroutine on the
 * owner. The coroutine plays the attack animation and waits out a wind-up scaled by attack speed,
 * nudging the owner back from a target that is too close. It then collects enemy colliders and
 * hits either one target or every target in reach. The trail is turned on when the swing starts
 * and off on each exit, including Interrupt. Subclasses change damage only through
 * GetDamageMultiplier.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Melee attack skill: Works for Warriors and Barbarians attacks.
/// Do a logical "hit" on their main target if possible, else nearest enemies in range.
/// Visual: swing trail
/// </summary>
public class MeleeAttackSkill : BasicAttackSkill
{
	public TrailRendererHelper trail = null;
	public bool singleTarget = true;
	/// <summary>
	/// A negative value makes the wind-up a third of the attack animation; otherwise it is this
	/// fraction of the animation.
	/// </summary>
	public float initialDelay = -1;
	float maxTime;
	float aspd = 1f;



	void Start()
	{

		if(trail == null)
		{
			trail = new TrailRendererHelper();
		}
		trail.CreateTrail(this.transform,this);
		// preload VFX
		WeaponParticleEffectStyle ImpactPEStyle = (owner.inventory != null
			&& owner.inventory.Weapon != null)
			? owner.inventory.Weapon.GetWeaponParticleEffectStyle ()
				: WeaponParticleEffectStyle.Magic1;
		// The impact style falls back to Magic1 when the owner has no inventory or no weapon.
		GameObject impactVFXPrefab = PrefabBank.Instance.GetImpactParticleEffectByStyle(ImpactPEStyle).gameObject;
		
		if (owner.IsInBattle && !owner.IsPacifist)
		{
			// hit VFX
			ObjectPool.instance.TryAddPoolElement(impactVFXPrefab, 20);
		}

		RegisterInterruptableCoroutine("DoDamageCoroutine");
	}
	
	public override bool Use ()
	{
		if (!base.Use())
		{
			return false;
		}

		// The coroutine runs on the owner rather than on this component.
		owner.StartCoroutine(DoDamageCoroutine());
		return true;
	}

	public override void RecalculateAttackSpeed (float lastASPD, float newASPD)
	{

		base.RecalculateAttackSpeed (lastASPD, newASPD);

		aspd = 1f;
		// When min is above max, Clamp returns min, so aspd ends up as the larger of 1 and
		// attackSpeed. With attackSpeed 2 and a 0.9 s animation, maxTime is 0.9 / 2 / 3 = 0.15 s;
		// with attackSpeed 0.5, aspd stays 1.
		aspd = Mathf.Clamp(aspd, owner.status.currentStats.attackSpeed, 1f);
		if(initialDelay < 0)
			maxTime = owner.animationController.attack01.length / aspd / 3f;
		else
			maxTime = owner.animationController.attack01.length / aspd * initialDelay;
	}

	IEnumerator DoDamageCoroutine()
	{
		owner.animationController.Attack01(owner.status.currentStats.attackSpeed);
		trail.ActivateTrail(this);
		aspd = 1f;
		aspd = Mathf.Clamp(aspd, owner.status.currentStats.attackSpeed, 1f);
		float t = 0;
		if(initialDelay < 0)
			maxTime = owner.animationController.attack01.length / aspd / 3f;
		else
			maxTime = owner.animationController.attack01.length / aspd * initialDelay;
		
		//calculate repulsion, in order to have time to be closer to the attack frame
		float fatdist = owner.mind.Target != null ? Distance.FatX(owner.mind.Target, owner) : 0.2f;
		float repulsion = 0;
		if(fatdist<.15f)
		{
			// This speed makes the push cover about 0.15 units over the wind-up. A missing target
			// reads as 0.2, so it never starts a push.
			repulsion = .15f/maxTime;
		}
		
		while(t < maxTime)
		{
			fatdist = owner.mind.Target != null ? Distance.FatX(owner.mind.Target, owner) : 0.2f;
			
			//actual repulsion movement
			if(repulsion > 0 && fatdist < .15f)
			{
				float xx = repulsion * -owner.CurrentDirection * Time.deltaTime + owner.gameObject.transform.position.x;
				// The push is opposite to the facing direction, and z is forced to 0.
				owner.gameObject.transform.position = new Vector3(xx, owner.gameObject.transform.position.y, 0);
			}
			
			//if animation stopped playing, interrupt (cancel) Skill
			if (!owner.animationController.myAnimation.IsPlaying("attack1"))
			{
				Interrupt();
				yield break;
			}
			
			t += Time.deltaTime;
			yield return null;
		}

		if (owner.IsDead())
		{
			trail.DeactivateTrail(this);
			yield break;
		}

		int mask = owner.GetEnemiesMask ();
		// Candidates are gathered at 2.5 times attack distance, and the checks below narrow them
		// down.
		Collider[] cols = Physics.OverlapSphere(owner.transform.position, owner.CurrentStats.attackDistance * 2.5f, mask);

		if (singleTarget) {
			HitSingleTarget(cols);
		} else {
			HitMultipleTargets(cols);
		}
		trail.DeactivateTrail(this);
	}

	public override void Interrupt(bool killRoutine = false)
	{
		base.Interrupt(killRoutine);
		trail.DeactivateTrail(this);
	}

	void HitSingleTarget(Collider[] cols)
	{
		Targetable targetToHit = null;
		float minDist = 1000;
		foreach (Collider col in cols)
		{
			Targetable other = col.gameObject.GetComponent<Targetable>();
			
			if (other != null)
			{
				//primary target first
				if (owner.mind.Target == other && CanHit(other))
				{
					// The scan returns only when the primary hit lands. If HitByCharacter reports
					// false, the scan continues and the nearest fallback may be hit instead.
					if (DoLogicalHit(other))
					{
						return;
					}
				}
				else
				{
					// Other targets, and a primary target that fails CanHit, must be within plain
					// attack distance and in front. The closest of these is hit after the scan.
					float dist = Distance.FatX(owner, other);
					if (dist < owner.CurrentStats.attackDistance)
					{
						float direction = Mathf.Sign(other.X - owner.X);
						
						if (owner.CurrentDirection == direction && dist < minDist)
						{
							minDist = dist;
							targetToHit = other;
						}
					}
				}
			}
		}

		if (targetToHit != null) {
			DoLogicalHit (targetToHit);
		}
	}

	void HitMultipleTargets (Collider[] cols)
	{
		foreach (Collider col in cols)
		{
			Targetable other = col.gameObject.GetComponent<Targetable>();
			
			if (other != null && CanHit(other))
			{
				DoLogicalHit (other);
			}
		}
	}

	private bool CanHit (Targetable other)
	{
		if (Distance.FatX(owner, other) < owner.CurrentStats.attackDistance * 2.5f)
		{
			// Mathf.Sign returns 1 for zero, so a target at the same X counts as in front only
			// when the direction is 1.
			float direction = Mathf.Sign(other.X - owner.X);
			
			if (owner.CurrentDirection == direction)
			{
				return true;
			}
		}
		return false;
	}

	private bool DoLogicalHit (Targetable target)
	{
		if (target.HitByCharacter(owner, GetDamageMultiplier(), DamageType.Melee))
		{
			return true;
		}
		return false;
	}

	protected virtual float GetDamageMultiplier()
	{
		// Do 100% Melee damage by default
		return 1f;
	}
}
