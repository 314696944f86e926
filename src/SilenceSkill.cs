/*
 * Silences a damaged target for the skill's duration on a successful proc roll. ResolveSkill
 * stores the target and calls Use, which adds the silence buff and the status icon.
 */
using UnityEngine;

public class SilenceSkill : PassiveSkill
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
        // A new CriticalController is created here as the proc source, and base.Start is not
        // called.
        proc = new CriticalController();
        skillType = SkillType.Silence;

        if (owner.IsInBattle && (!owner.IsPacifist))
        {
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillType).gameObject, 10);
        }
    }

    public override bool Use()
    {
        bool used = proc.Get(procChance) && base.Use();
        if (used)
        {
            target.AddBuffToMyself(new Buff(DurationTotal, EffectType.Silence));

            target.StatusFeedbackController.Add(skillType, DurationTotal);
        }
        return used;
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        // The target stays stored after Use, whether or not the skill fired.
        this.target = target;
        return Use();
    }

    public override void CreateUsingSchema(object schema)
    {
        PSSchemaSilenceSkill silenceSchema = schema as PSSchemaSilenceSkill;
        // Only the duration is read from the table.
        this.Duration = silenceSchema.duration;
    }

    #endregion
}

[System.Serializable]
public class PSSchemaSilenceSkill
{
    public float duration;
}
