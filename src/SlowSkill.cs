/*
 * Slows a damaged target's movement, attack speed or both for the skill's duration on a successful
 * proc roll. ResolveSkill stores the target and calls Use, and the two flags choose which slows
 * apply.
 */
using UnityEngine;

public class SlowSkill : PassiveSkill
{
    public CharController target;
    public float slowMovePercentage;
    public float slowASPDPercentage;
    public bool attackSpeed = true;
    public bool moveSpeed = true;

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get
        {
            return PassiveSkillUpdatePolitics.PosDamageDone;
        }
    }

    #region Public Methods

    public override void Start()
    {
        base.Start();
        skillType = SkillType.Slow;

        if (owner.IsInBattle && (!owner.IsPacifist))
        {
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillType).gameObject, 10);
        }
    }

    public override bool Use()
    {
        if (proc.Get(procChance)
            && target != null
            && base.Use())
        {
            if (moveSpeed == true)
            {
                // The buff subtracts a share of current walk speed. For example, speed 4 at 0.5
                // gives -2.
                target.AddBuffToMyself(new Buff(DurationTotal, EffectType.MoveSpeed,
                                                -target.status.currentStats.walkSpeed * slowMovePercentage));
            
                // Only the movement slow shows the status icon.
                target.StatusFeedbackController.Add(skillType, DurationTotal);

                //Behaviour is it can be able to slow attack speed without slowing movement speed and vice-versa
            }

            // Attack speed uses the same form. For example, 2 at 0.25 gives -0.5.
            if(attackSpeed == true)
            target.AddBuffToMyself(new Buff(DurationTotal, EffectType.ASPD, -target.status.currentStats.attackSpeed * slowASPDPercentage));

            // Returns true after a passed roll even when both flags are false and no buff was
            // added.
            return true;
        }
        else
            return false;
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        this.target = target;
        return Use();
    }

    public override void CreateUsingSchema(object schema)
    {
        // The table sets the duration and the movement share; slowASPDPercentage keeps its
        // inspector value.
        PSSchemaSlowSkill slowSchema = schema as PSSchemaSlowSkill;
        this.Duration = slowSchema.duration;
        this.slowMovePercentage = slowSchema.slowmovepercentage;
    }

    #endregion
}

[System.Serializable]
public class PSSchemaSlowSkill
{
    public float slowmovepercentage;
    public float duration;
}
