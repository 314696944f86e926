/*
 * Skill that hands a stun proc to nearby allies. Each living ally within radius along x either
 * gets a new StunSkill set from stunProcChance, stunSkillCooldown and stunDuration with a lifespan
 * of DurationTotal, or, if it already has one, has that component's timer reset. The owner stays
 * rooted while allies are processed at 0.2 s intervals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StunPowerSkill : Skill
{
    public float radius;
    public float duration;
    public float stunDuration;
    public float stunSkillCooldown;
    public float stunProcChance;
    public VisualEffect _casterVisualEffect;
    public VisualEffect _targetVisualtEffect;

    void Start()
    {
        if (owner.IsInBattle && !owner.IsPacifist)
        {
            // Ten pooled copies each of the stun buff effect and both cast effects are prewarmed,
            // but only for owners that are in battle and not pacifist.
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.buffsParticles.GetEffectPrefab(SkillType.Stun).gameObject, 10);
            ObjectPool.instance.TryAddPoolElement(_casterVisualEffect.gameObject, 10);
            ObjectPool.instance.TryAddPoolElement(_targetVisualtEffect.gameObject, 10);
        }
    }

    public override bool Use()
    {
        if (!base.Use())
            return false;

        StartCoroutine(BuffAction());
        return true;
    }

    IEnumerator BuffAction()
    {
        Radar r = owner.radar;   
        
        // Only an enemy on radar is required here, with no minimum friend count.
        if(r != null && r.EnemiesCount > 0)
        {
            IsUsingSkill = true;
            owner.canMove = false;
            VisualEffectsUtil.CreateVFXOnTarget(_casterVisualEffect, owner, VisualEffectsAlignment.Feet, 2.0f);
            owner.animationController.Attack01();
            yield return new WaitForSeconds(0.2f);

            for (int i = 0; i < r.FriendsMemory.Count; i++)
            {
                if (!r.FriendsMemory[i].IsDead() && Distance.X(r.FriendsMemory[i], owner) < radius)
                {
                    if (r.FriendsMemory[i].gameObject.GetComponent<StunSkill>() == null)
                    {
                        StunSkill d = r.FriendsMemory[i].gameObject.AddComponent<StunSkill>() as StunSkill;
                        // stunDuration becomes the new component's Duration and stunSkillCooldown
                        // its cooldown.
                        d.lifeSpan = DurationTotal;
                        d.procChance = stunProcChance;
                        d.cooldown = stunSkillCooldown;
                        d.Duration = stunDuration;
                    }
                    else
                    {
                        StunSkill d = r.FriendsMemory[i].gameObject.GetComponent<StunSkill>() as StunSkill;
                        // An existing StunSkill keeps its settings, and its timer is set from the
                        // duration field rather than DurationTotal; for example, Time.time 10 and
                        // duration 5 give 15.
                        d.timer = Time.time + duration;
                    }

                    VisualEffectsUtil.CreateVFXOnTarget(_targetVisualtEffect, r.FriendsMemory[i], VisualEffectsAlignment.Center, DurationTotal); 
                    // The owner cannot move until this per-ally wait has run for every affected
                    // ally.
                    yield return new WaitForSeconds(0.2f);
                }
            }

            owner.canMove = true;
            IsUsingSkill = false;
        }
    }
}
