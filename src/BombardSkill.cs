/*
 * Fires an explosive shell in a high arc from the owner's cannon toward a target or a ground
 * point. Use passes the cast through PlayerSkill.Use, turns the owner and finds the muzzle among
 * the owner's child bones. It then computes the launch vector and flight time and hands everything
 * to ExplosiveProjectile.GenerateMissile. The projectile's sound goes in as a callback, and tremor
 * settings are written onto the projectile after it is created.
 */
using System;
using UnityEngine;

public class BombardSkill : PlayerSkill
{
	public float radius;

    public AudioClip _projectileSFX = null;
    public float knockbackForce = 1.0f;
    public float knockBackTime = 0.1f;
    public float _projectileVolume = 1.0f;
    public float _tremorTime = 1f;
    public float _tremorMagnitude = 0.08f;

    public void Start()
    {
        effectOnTarget = SkillEffectOnTarget.Harmful;
    }

	public override bool Use(Vector3 targetPos, Targetable target)
    {
        if(!base.Use())
        {
            return false;
        }

        // The sign of the x gap picks the facing, -1 or 1. With equal x, Mathf.Sign returns 1, so
        // the owner faces right.
        float direction = Mathf.Sign((target != null ? target.X : targetPos.x) - owner.X);
		
        owner.StopAndLookToDirection((int)direction);

        Transform tip = GetCannonTipTransform();
        Vector3 startLocation = new Vector3(tip.position.x, tip.position.y, 0);
        
		direction = Mathf.Sign((target != null? target.X : targetPos.x) - startLocation.x);

        Vector3 posTarget;
        // Without a target, the shell lands on the terrain surface at targetPos.x, and targetPos.y
        // is ignored.
        if(target == null)
        {
            float xTarget = targetPos.x;
            float yTarget = LevelManager.GetInstance().terrain.GetYAtX(xTarget);

            posTarget = new Vector3(xTarget, yTarget, 0);
        }
        else
        {
			posTarget = target.transform.position;
        }

        Vector3 force = RangedAttackSkill.FireHighArc(startLocation, posTarget);
        // Flight time is the horizontal distance divided by the horizontal part of the launch
        // vector. For example, a gap of 6 with force.x of 3 gives 2.
        float timeToFire = Mathf.Abs((posTarget.x - startLocation.x) / force.x);

        // The ammo image comes from the owner's RangedAttackSkill, so the owner must have one.
        GameObject missile = 
            ExplosiveProjectile.GenerateMissile(owner, radius, startLocation,
                                                force,
                                                ((RangedAttackSkill)owner.gameObject.GetComponent<RangedAttackSkill>()).ammo.img, 
                                                PrefabBank.Instance.particles.cannoneerBombardTarget,
                                                DamageMultiplier, knockbackForce, knockBackTime, PlayProjectileSFX, timeToFire);
                
        // Tremor values are set after generation, since GenerateMissile takes no tremor arguments.
        missile.GetComponent<ExplosiveProjectile>()._tremorMagnitude = _tremorMagnitude;
        missile.GetComponent<ExplosiveProjectile>()._tremorTime = _tremorTime;

        return true;
    }

    public override float GetAreaRadius()
    {
        return radius;
    }

    /// <summary>
    /// Passed to the projectile as a callback. It plays nothing when no clip is assigned.
    /// </summary>
    private void PlayProjectileSFX()
    {
        if(_projectileSFX != null)
        {
            SoundManager.Instance.PlaySoundEffect(_projectileSFX, _projectileVolume);
        }
    }

	private Transform GetCannonTipTransform ()
	{
		// GetComponentsInChildren includes the owner's own transform and runs in hierarchy order.
		// The first bone whose name passes both tests is used, and null comes back when none does.
		Transform[] bones = owner.GetComponentsInChildren<Transform> ();
		foreach (Transform b in bones) {
			if (b.gameObject.name.Contains("Weapon") || b.gameObject.name.Contains("CannonMuzzleAnchor")) {
				// if contains any of these names, it is not the cannon's tip
				if (!b.gameObject.name.Contains ("Arrow") && !b.gameObject.name.Contains ("Wheel")) {
					return b;
				}
			}
		}
		return null;
	}
}
