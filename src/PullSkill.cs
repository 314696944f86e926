/*
 * Pulls enemies toward the owner with a chained weapon. Use finds the weapon tip and chain bones
 * on first use and gates the cast through PlayerSkill.Use. It then runs a coroutine that hands the
 * pull to PullSkillUse while IsUsingSkill stays set. During the pull, a detached copy of the
 * weapon tip can stand in for the real one. EnablePointEndMode returns the copy, and that copy
 * must later go to DisablePointEndMode, which removes it and shows the real weapon and chain
 * again. Hit and end sounds reach PullSkillUse as callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PullSkill : PlayerSkill
{
    public float maxDistance = 5f;
    public int enemiesPulledCount = 2;
    [HideInInspector]
    public Transform weapon; //for point-end mode
    public Transform chain;

    public float enemiesPulledPerLevelIncrement;
    
    public float slowDuration = 4f;
    public float slowEffect = 0.5f;

    public AudioClip _hitSFX = null, _endSFX = null;
    public float _hitSFXVolume = 1.0f, _endSFXVolume = 1.0f;

    [HideInInspector]
    public PullSkillAnimationController animationController;
    
    private void Start()
    {
        // Each Start adds a new PullSkillAnimationController to the owner.
        animationController = owner.gameObject.AddComponent<PullSkillAnimationController>();

        if (owner.IsInBattle && (!owner.IsPacifist))
        {
            var BigImpactParticle = PrefabBank.Instance.GetImpactParticleEffectByStyle(WeaponParticleEffectStyle.Magic5).gameObject;

            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.particles.pikemanPullWeapon.gameObject, 1);
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.particles.pikemanPullSuck.gameObject, 1);
            ObjectPool.instance.TryAddPoolElement(BigImpactParticle, 1);
            // Effects are pooled only for an owner in battle who is not a pacifist: one copy of
            // each, and five of the slow buff.
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(SkillType.Slow).gameObject, 5);
        }

        effectOnTarget = SkillEffectOnTarget.Harmful;
    }

    public int EnemiesTotal
    {
        get
        {
            // Level scaling is truncated. For example, a base of 2 with 0.3 per level at level 5
            // gives 2 + (int)1.5 = 3.
            return enemiesPulledCount + (int)(enemiesPulledPerLevelIncrement*(float)owner.status.level);
        }
    }

    #region Actions
    
    public override bool Use(Vector3 targetPos, Targetable target)
    {
        // Bones are searched only while weapon is unset. Without a model nothing is found and
        // weapon stays null.
        if (weapon == null)
        {
			Transform[] bones = (owner.model != null ? owner.model.GetComponentsInChildren<Transform>() : null);
            if (bones != null)
            {
                foreach (Transform b in bones)
                {
                    // There is no break, so the last matching bone in hierarchy order wins. A bone
                    // named PointyEnd is never taken as the chain.
                    if (b.name.Contains("PointyEnd"))
                    {
                        weapon = b;
                    }
                    else
                    {
                        if (b.name.Contains("Weapon_Chain"))
                        {
                            chain = b;
                        }
                    }
                }
            }
        }

        if (base.Use())
        {
            StartCoroutine(UseSkillUnchecked(targetPos, target));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Yields once and leaves IsUsingSkill alone, because UseSkillUnchecked sets and clears it
    /// around the whole pull instead of following the animation.
    /// </summary>
    protected override IEnumerator CheckEndAnimation()
    {
        yield return null;
    }

    private IEnumerator UseSkillUnchecked(Vector3 targetPos, Targetable target)
    {
        owner.LookToTarget(target != null ? target.X : targetPos.x);
        IsUsingSkill = true;

        PullSkillUse psu = new PullSkillUse(this, targetPos, target, PlayHitSFX, PlayEndSFX);
        // IsUsingSkill stays true until ComeOverHere finishes.
        yield return StartCoroutine(psu.ComeOverHere());

        IsUsingSkill = false;
    }

    public GameObject EnablePointEndMode()
    {
        // The copy is placed at z 0 at the weapon's position, and the real weapon and chain are
        // then hidden.
        GameObject fake = Instantiate(weapon.gameObject) as GameObject;

        fake.transform.position = new Vector3(weapon.transform.position.x, weapon.transform.position.y, 0);

        if (weapon.renderer)
        {
            weapon.renderer.enabled = false;
        }
        if (chain && chain.renderer)
        {
            chain.renderer.enabled = false;
        }
        // The copy brings its own instance of the pull weapon effect. That instance is destroyed
        // and the real weapon's effect is moved onto the copy, so only one instance plays and it
        // follows the copy.
        VisualEffect[] original = fake.GetComponentsInChildren<VisualEffect>();
        foreach (VisualEffect v in original)
        {
            if (v.gameObject.name.Contains(PrefabBank.Instance.particles.pikemanPullWeapon.name))
            {
                Destroy(v.gameObject);
                break;
            }
        }
        original = weapon.GetComponentsInChildren<VisualEffect>();
        foreach (VisualEffect v in original)
        {
            if (v.gameObject.name.Contains(PrefabBank.Instance.particles.pikemanPullWeapon.name))
            {
                v.transform.parent = fake.transform;
                v.transform.localPosition = Vector3.zero;
                break;
            }
        }
        return fake;
    }

    public void DisablePointEndMode(GameObject pointEnd)
    {
        // Destroying the copy also destroys the effect that was moved onto it.
        Destroy(pointEnd);
        if (weapon.renderer)
        {
            weapon.renderer.enabled = true;
        }
        if (chain && chain.renderer)
        {
            chain.renderer.enabled = true;
        }
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// The area radius is fixed at 0.2.
    /// </summary>
    public override float GetAreaRadius()
    {
        return 0.2f;
    }

    #endregion

    #region SFX

    private void PlayHitSFX()
    {
        if(_hitSFX != null)
        {
            SoundManager.Instance.PlaySoundEffect(_hitSFX, _hitSFXVolume);
        }
    }

    private void PlayEndSFX()
    {
        if(_endSFX != null)
        {
            SoundManager.Instance.PlaySoundEffect(_endSFX, _endSFXVolume);
        }
    }

    #endregion
}
