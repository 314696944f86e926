/*
 * Acts as a practice target that can be hit or healed but never takes damage, never dodges and
 * never dies. Hits and heals play its animation, and hits also play an impact effect in the
 * attacker's damage element at the model centre. Its radius comes from the box collider's X size,
 * read at Start, and its other measures are fixed values.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TrainingObjectTargetable : Targetable
{
	public float _centerOffsetY = 0f;
	private float _radius;
	
	void Start()
	{
		// Uses the full box width on X as the radius, not half of it.
		_radius = GetComponent<BoxCollider>().size.x;
	}
	
	public override bool IsDead()
	{
		return false;
	}
	
	public override float GetRadius()
	{
		return _radius;
	}
	
	public override float GetHeight()
	{
		return 0.2f;
	}
	
	public override bool TryToDodge()
	{
		return false;
	}
		
	public override float TakeDamageOnArmor(DamageInfos damage, DamageType type, CharController enemy)
	{
		return 0f;
	}
	
	public override float TakeDamage(DamageInfos damage, CharController enemy)
	{
		// Damage always comes back as zero, so the reported life values never change.
		return 0f;
	}
	
	public override bool HitByCharacter(CharController attacker, float multiplier, DamageType type)
	{
		animation.Play();
		DamageElement element = attacker.status.GetDamageElement();
		VisualEffectsDamageUtil.PlayImpactEffect(GetModelCenter(), element);
		return true;
	}
	
	public override bool HealedByCharacter(CharController attacker, float multiplier)
	{
		animation.Play();
		return true;
	}
	
	public override Transform GetEffectsParentTransform()
	{
		return gameObject.transform;
	}
	
	public override float GetLifePercentage()
	{
		// Reports a near-zero life percentage, while the current and max life stay at 1.
		return 0.0001f;
	}
	
	public override float GetMaxLifePercentage()
	{
		return 1;
	}
	
	public override float GetCurrentLife()
	{
		return 1;
	}
	
	public override float GetCurrentHealableLife()
	{
		return 1;
	}
	
	public override float GetMaxLife()
	{
		return 1;
	}
	
	public override float GetArmor()
	{
		return 0;
	}
	
	public override Vector3 GetModelPosition()
	{
		return transform.position;
	}
	
	public override Vector3 GetModelLocalPosition()
	{
		return transform.localPosition;
	}

	public override Vector3 GetModelCenter()
	{
		// Takes the collider's bounds centre, replaces Z with the transform's Z, and raises Y by
		// _centerOffsetY. HitByCharacter places impact effects at this point.
		Vector3 center = collider.bounds.center;
		center.z = transform.position.z;
		center.y += _centerOffsetY;
		return center;
	}
}
