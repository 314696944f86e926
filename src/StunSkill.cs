/*
 * Stuns a damaged target for the skill's duration on a successful proc roll. ResolveSkill stores
 * the target and calls Use, which stuns it, shows the status icon and clears the stored target.
 */
using UnityEngine;

public class StunSkill : PassiveSkill
{
    public CharController target;

    #region Public Properties

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.PosDamageDone; }
    }

    #endregion

    #region Public Methods

    public override void Start()
    {
        base.Start();
        skillType = SkillType.Stun;
    
        if (owner.IsInBattle && (!owner.IsPacifist))
        {
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillType).gameObject, 10);
        }
    }

    public override bool Use()
    {
        if (proc.Get(procChance) && target != null && base.Use())
        {
            target.Stun(DurationTotal);
            
            target.StatusFeedbackController.Add(skillType, DurationTotal);

            // The target is cleared after a stun, so the next call needs a fresh one. A failed
            // roll leaves it in place.
            target = null;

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
        PSSchemaStunSkill stunSchema = schema as PSSchemaStunSkill;
        // Only the duration is read from the table.
        this.Duration = stunSchema.duration;
    }

    #endregion
}

[System.Serializable]
public class PSSchemaStunSkill
{
    public float duration;
}
