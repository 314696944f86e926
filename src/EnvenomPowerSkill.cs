/*
 * Spreads a poison-on-hit passive to nearby allied Enemy units. Use defers to the base check and
 * then runs a coroutine that roots the caster, plays its effect and attack animation, and, pausing
 * 0.2 seconds per ally, attaches a configured DamageOverTimeSkill or renews the timer of one
 * already present. Start pools the damage-over-time particle prefab and both visual effects only
 * for owners that are in battle and not pacifist.
 */
using UnityEngine;
using System.Collections;

public class EnvenomPowerSkill : Skill
{
    public float radius;
    public float poisonDamage;
    public float tickTime;
    public float poisonDuration;
    public float poisonProcChance;
    public float poisonCooldownApply;
    public VisualEffect _casterVisualEffect;
    public VisualEffect _targetVisualtEffect;

	private void Start ()
    {
        // Preload itens
        if (owner.IsInBattle && !owner.IsPacifist)
        {
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.buffsParticles.GetEffectPrefab(SkillType.DamageOverTime).gameObject, 10);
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

    private IEnumerator BuffAction()
    {
        Radar r = owner.radar;
        // Besides a visible enemy, the radar must report more than one friend; if either check
        // fails the coroutine ends without changing IsUsingSkill or canMove.
        if (r != null && r.EnemiesCount > 0 && r.FriendsCount > 1)
        {
            IsUsingSkill = true;
            owner.canMove = false;

            VisualEffectsUtil.CreateVFXOnTarget(_casterVisualEffect, owner, VisualEffectsAlignment.Feet, 2f);
            owner.animationController.Attack01(1f);
            yield return new WaitForSeconds(0.2f);

            // Buff all eligible targets
            for (int i = 0; i < r.FriendsMemory.Count; i++)
            {
                // Only allies that are Enemy instances, alive, closer than radius and not the
                // caster itself qualify.
                if (r.FriendsMemory[i] is Enemy && !r.FriendsMemory[i].IsDead() 
                    && Distance.X(r.FriendsMemory[i], owner) < radius && owner != r.FriendsMemory[i])
                {
                    // Execute
                    if (r.FriendsMemory[i].gameObject.GetComponent<DamageOverTimeSkill>() == null)
                    {
                        // The attached passive's lifeSpan is tied to this skill's DurationTotal,
                        // which is separate from poisonDuration, the value assigned to its
                        // Duration.
                        DamageOverTimeSkill dl = r.FriendsMemory[i].gameObject.AddComponent<DamageOverTimeSkill>();
                        dl.Duration = poisonDuration;
                        dl.procChance = poisonProcChance;
                        dl.tickTime = tickTime;
                        dl.cooldown = poisonCooldownApply;
                        dl.damagePercentage = poisonDamage;
                        dl.lifeSpan = DurationTotal;

                        r.FriendsMemory[i].UpdatePassiveSkills();
                    }
                    else
                    {
                        DamageOverTimeSkill dl = r.FriendsMemory[i].gameObject.GetComponent<DamageOverTimeSkill>();
                        // Existing components keep their earlier settings; only the timer is reset
                        // to the current time plus DurationTotal.
                        dl.timer = Time.time + DurationTotal;
                    }

                    VisualEffectsUtil.CreateVFXOnTarget(_targetVisualtEffect, r.FriendsMemory[i], VisualEffectsAlignment.Center, DurationTotal);
                    // Each qualifying ally adds a 0.2-second pause, so the caster stays rooted
                    // until the last one is processed.
                    yield return new WaitForSeconds(0.2f);
                }
            }
            owner.canMove = true;
            IsUsingSkill = false;
        }
        yield break;
    }
}
