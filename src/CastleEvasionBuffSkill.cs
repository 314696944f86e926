/*
 * Buff skill that runs only when the owner's radar holds at least one enemy. It roots the owner,
 * plays a caster effect and an attack animation, then gives each living ally within radius along x
 * an evasion buff and stagger immunity for DurationTotal.
 */
using UnityEngine;
using System.Collections;

public class CastleEvasionBuffSkill : Skill
{
    public float radius;
	public float evasionUP;
	public VisualEffect _casterVisualEffect;
	public VisualEffect _targetVisualtEffect;

    public override void Awake()
    {
        base.Awake();
        if (owner.IsInBattle && !owner.IsPacifist)
        {
			// Ten pooled copies of each effect are prewarmed, but only for owners that are in
			// battle and not pacifist.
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
        // With no radar or no enemies the coroutine ends without doing anything, although Use has
        // already returned true.
        if (r != null && r.EnemiesCount > 0)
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
                    r.FriendsMemory[i].AddBuffToMyself(new Buff(this.DurationTotal, EffectType.Evasion, evasionUP));
                    r.FriendsMemory[i].mind.GiveStaggerImmunity(DurationTotal);
					VisualEffectsUtil.CreateVFXOnTarget(_targetVisualtEffect, r.FriendsMemory[i], VisualEffectsAlignment.Center, DurationTotal);
                    // Each buffed ally adds a 0.2 s wait, so five allies keep the owner rooted for
                    // about 1.2 s including the first wait.
                    yield return new WaitForSeconds(0.2f);
                }
            }

            owner.canMove = true;
            IsUsingSkill = false;
        }
    }
}
