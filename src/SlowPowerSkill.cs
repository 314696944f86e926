/*
 * Skill that hands a slowing proc to nearby allies. Each living ally within radius along x either
 * gets a new SlowSkill configured from this skill's fields, or, if it already has one, has that
 * component's timer pushed to now plus DurationTotal. The owner stays rooted while the allies are
 * processed one by one.
 */
using UnityEngine;
using System.Collections;

public class SlowPowerSkill : Skill
{
    public float radius;
    public float slowDuration;
    public float slowProcChance;
    public float slowCooldownApply;
    public VisualEffect _casterVisualEffect;
    public VisualEffect _targetVisualtEffect;

    void Start()
    {
        if (owner.IsInBattle && !owner.IsPacifist)
        {
            // Ten pooled copies each of the slow buff effect and both cast effects are prewarmed,
            // but only for owners that are in battle and not pacifist.
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.buffsParticles.GetEffectPrefab(SkillType.Slow).gameObject, 10);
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
        // Casting needs an enemy on radar and a friend count above one; otherwise nothing happens,
        // even though Use returned true.
        if (r != null && r.EnemiesCount > 0 && r.FriendsCount > 1)
        {
            IsUsingSkill = true;
            owner.canMove = false;
            VisualEffectsUtil.CreateVFXOnTarget(_casterVisualEffect, owner, VisualEffectsAlignment.Feet, 2.0f);
            owner.animationController.Attack01();
            yield return new WaitForSeconds(0.2f);

            var allies = r.FriendsMemory;
            for (int i = 0; i < allies.Count; i++)
            {
                if (!allies[i].IsDead() && Distance.X(allies[i], owner) < radius)
                {
                    if (allies[i].gameObject.GetComponent<SlowSkill>() == null)
                    {
                        // A new component lives for DurationTotal, uses a move percentage of 0.5
                        // and applies no attack-speed slow.
                        SlowSkill d = allies[i].gameObject.AddComponent<SlowSkill>() as SlowSkill;
                        d.Duration = this.slowDuration;
                        d.procChance = this.slowProcChance;
                        d.cooldown = this.slowCooldownApply;
                        d.lifeSpan = this.DurationTotal;
                        d.attackSpeed = false;
                        d.slowMovePercentage = 0.5f;
                    }
                    else
                    {
                        SlowSkill d = allies[i].gameObject.GetComponent<SlowSkill>() as SlowSkill;
                        // An existing SlowSkill keeps its earlier settings, and only its timer
                        // moves; for example, Time.time 10 and DurationTotal 8 give 18.
                        d.timer = Time.time + DurationTotal;
                    }

                    VisualEffectsUtil.CreateVFXOnTarget(_targetVisualtEffect, allies[i], VisualEffectsAlignment.Center, DurationTotal);   

                    // Each affected ally adds 0.2 s during which the owner cannot move.
                    yield return new WaitForSeconds(0.2f);
                }
            }

            owner.canMove = true;
            IsUsingSkill = false;
        }
    }
}
