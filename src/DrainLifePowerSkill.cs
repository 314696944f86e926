/*
 * Grants nearby allies a temporary life-drain passive plus an armor-pierce buff. Use defers to the
 * base check, then runs a coroutine that roots the caster, plays the cast effect and attack
 * animation, and walks the radar's friend list one ally at a time, either attaching a new
 * DrainLifeSkill or extending the timer of one already present. Start pools both visual effects
 * ahead of time only for owners that are in battle and not pacifist.
 */
using UnityEngine;
using System.Collections;

public class DrainLifePowerSkill : Skill
{
    public float radius;
    public float drainLifeRate;
    public float drainLifeCooldown;
    public VisualEffect _casterVisualEffect;
    public VisualEffect _targetVisualtEffect;
	// Use this for initialization
	private void Start ()
    {
        // Preload itens
        if(owner.IsInBattle && !owner.IsPacifist)
        {
            ObjectPool.instance.TryAddPoolElement(_casterVisualEffect.gameObject, 10);
            ObjectPool.instance.TryAddPoolElement(_targetVisualtEffect.gameObject, 10);
        }
    }

    /// <summary>
    /// Returns true whenever the base check passes, even if the coroutine later finds no enemy and
    /// does nothing.
    /// </summary>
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
        // The skill only acts while the radar sees at least one enemy; otherwise the coroutine
        // ends without touching IsUsingSkill or canMove.
        if (r != null && r.EnemiesCount > 0)
        {
            IsUsingSkill = true;
            owner.canMove = false;

            VisualEffectsUtil.CreateVFXOnTarget(_casterVisualEffect, owner, VisualEffectsAlignment.Feet, 2f);
            owner.animationController.Attack01(1f);
            yield return new WaitForSeconds(0.2f);

            // Buff all eligible targets
            for (int i = 0; i < r.FriendsMemory.Count; i++)
            {
                if (!r.FriendsMemory[i].IsDead() && Distance.X(r.FriendsMemory[i], owner) < radius
                    && r.FriendsMemory[i].EnemyType != EnemyCharType.DarknessDrainLife)
                {
                    // Execute
                    if (r.FriendsMemory[i].gameObject.GetComponent<DrainLifeSkill>() == null)
                    {
                        // The new component's lifeSpan matches this skill's DurationTotal and its
                        // proc chance is fixed at 100, while cooldown and drain rate come from
                        // this skill's fields; UpdatePassiveSkills is called only on this branch,
                        // after Setup.
                        DrainLifeSkill dl = r.FriendsMemory[i].gameObject.AddComponent<DrainLifeSkill>();
                        dl.cooldown = drainLifeCooldown;
                        dl.drainRate = drainLifeRate;
                        dl.lifeSpan = DurationTotal;
                        dl.procChance = 100f;
                        dl.Setup();

                        r.FriendsMemory[i].UpdatePassiveSkills();
                    }
                    else
                    {
                        DrainLifeSkill dl = r.FriendsMemory[i].gameObject.GetComponent<DrainLifeSkill>();
                        // An ally that already has the passive keeps its earlier settings; only
                        // its timer is pushed to the current time plus DurationTotal.
                        dl.timer = Time.time + DurationTotal;
                    }

                    r.FriendsMemory[i].AddBuffToMyself(new Buff(DurationTotal, EffectType.ArmorPierce, 1f));

                    VisualEffectsUtil.CreateVFXOnTarget(_targetVisualtEffect, r.FriendsMemory[i], VisualEffectsAlignment.Center, DurationTotal);
                    // Each buffed ally adds a 0.2-second pause, so with three eligible allies the
                    // caster stays rooted for 0.2 + 3 × 0.2 = 0.8 seconds.
                    yield return new WaitForSeconds(0.2f);
                }
            }
            owner.canMove = true;
            IsUsingSkill = false;
        }
        yield break;
    }
}
