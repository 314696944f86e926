/*
 * Passive skill that, when dealt damage leaves the target at zero life or less, may blow it up:
 * each other targetable in the owner's enemy layers within radius takes spell damage, the camera
 * shakes, an explosion effect plays and the corpse's model is hidden.
 */
using UnityEngine;


public class ExplodeOnKillSkill : PassiveSkill {

    public float radius;
    public float _tremorTime = 1;
    public float _tremorMagnitude = 0.05f;

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get
        {
            return PassiveSkillUpdatePolitics.PosDamageDone;
        }
    }

    public override void Start()
    {
        proc = new CriticalController();
        skillType = SkillType.ExplodeOnKill;

        // One explosion effect is pooled only when the owner will fight.
        if (owner.IsInBattle && !owner.IsPacifist)
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.particles.forestSuicideExplosion.gameObject, 1);
    }

    public override bool Use()
    {
        return base.Use() && proc.Get(procChance);
    }

    public void ExplodeTarget(CharController target, int layerMask)
    {
        // Colliders are gathered in a sphere around the dead target, filtered by the mask passed
        // in.
        Collider[] hitColliders = Physics.OverlapSphere(target.transform.position, radius, layerMask);

        foreach (var hit in hitColliders)
        {
            Targetable targetable = hit.gameObject.GetComponent<Targetable>();

            // Skips colliders without a Targetable and the exploding character itself.
            if (targetable != null && target != targetable)
            {                
                var damage = new DamageInfos();
                // Damage starts from a zero base; CalculateMyDamage fills it from the owner with
                // the chosen multiplier.
                damage.Setup(0f, false, false);
                // The table sets the multiplier; an item's explosion has none and deals double damage.
                DamageManager.Instance.CalculateMyDamage(owner, targetable, DamageMultiplier > 0f ? DamageMultiplier : 2f, DamageType.Spell, ref damage);
                targetable.TakeDamageOnArmor(damage, DamageType.Spell, owner);
            }
        }
        CameraController.Instance.Tremor(_tremorMagnitude, _tremorTime);
        // The effect spawns 0.1 above the target's position.
        VisualEffectsUtil.CreateVFXOnPosition(PrefabBank.Instance.particles.forestSuicideExplosion, target.transform.position + new Vector3(0f, 0.1f, 0f), target.modelContainer.VirtualZ, 4.0f);

        target.modelContainer.HideModel();
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        // Use runs first, so the proc roll happens even when the target survived.
        if (Use() && target.status.currentLife <= 0)
        {
            ExplodeTarget(target, owner.GetEnemiesMask());
            return true;
        }
        return false;
    }

    public override void CreateUsingSchema(object schema)
    {
        var s = schema as PSSchemaExplodeOnKillSkill;
        radius = s.radius;
        DamageMultiplier = s.damagemultiplier;
    }
}
