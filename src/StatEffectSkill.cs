/*
 * Applies a configurable stat buff or debuff to a character when a proc roll succeeds. The effect
 * type and value share come from the inspector or the table schema. The stage at which the passive
 * runs depends on whether that pair counts as a debuff. Both ResolveSkill overloads choose the
 * target and call Use, with selfUse deciding whether the passed character replaces the stored
 * target.
 */
using System;
using UnityEngine;
    
public class StatEffectSkill : PassiveSkill 
{
    public CharController target;
    
    public EffectType effect;
    
    public float valuePercentage;
    
    public float tickTime;
    public float selfUse;
    public SkillType skillReference;

    #region Public Properties

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get
        {
            // Debuffs run before damage is dealt, and buffs run before healing is done.
            if (Buff.IsDebuffFromTypeAndEffect(effect, valuePercentage))
            {
                return PassiveSkillUpdatePolitics.PreDamageDone;
            }
            
            return PassiveSkillUpdatePolitics.PreHealDone;
        }
    }

    #endregion

    #region Public Methods

    public override void Awake()
    {
        base.Awake();
        skillType = SkillType.Stats;

        // The status particle is pooled only when a reference skill type is set and the owner is
        // in battle and not a pacifist. This happens in Awake rather than Start.
        if (owner.IsInBattle && (skillReference != SkillType.Invalid) && (!owner.IsPacifist))
        {
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillReference).gameObject, 10);
        }
    }

    public override bool Use()
    {
        if (proc.Get(procChance)
            && target != null
            && base.Use())
        {
            // The buff value is a key stat read from the target for this effect, scaled by
            // valuePercentage. For example, a key value of 200 at 0.1 gives 20. tickTime is passed
            // along with the duration.
            target.AddBuffToMyself(new Buff(DurationTotal, effect, 
                    valuePercentage*Buff.GetKeyValueFromEffect(effect, target),
                    tickTime));
            // Without a reference skill type, no status icon is shown.
            if (skillReference != SkillType.Invalid)
            {
                target.StatusFeedbackController.Add(skillReference, DurationTotal);
            }
            
            return true;
        }
        else
            return false;
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        // When selfUse is 0 the passed character becomes the target; any other value keeps the
        // target already stored.
        if (selfUse == 0)
        {
            this.target = target;
        }

        return Use();
    }

    public override bool ResolveSkill(CharController target, ref HealInfos heal)
    {
        if (selfUse == 0)
        {
            this.target = target;
        }

        return Use();
    }

    /// <summary>
    /// Both schema shapes are tried; only the generic one sets effect and damage. selfuse from the
    /// table is copied into selfUse.
    /// </summary>
    public override void CreateUsingSchema(object schema)
    {
        PSSchemaStatEffectSkill statEffectSchema = schema as PSSchemaStatEffectSkill;
        if (statEffectSchema != null)
        {
            Duration = statEffectSchema.duration;
            valuePercentage = statEffectSchema.valuepercentage;
        }

        PSSchemaGenericStatEffectSkill genericStatEffectSchema = schema as PSSchemaGenericStatEffectSkill;
        if (genericStatEffectSchema != null)
        {
            Duration = genericStatEffectSchema.duration;
            DamageMultiplier = genericStatEffectSchema.damagepercentage;
            valuePercentage = genericStatEffectSchema.valuepercentage;
            selfUse = genericStatEffectSchema.selfuse;
            // Enum.Parse throws when the name does not match an EffectType member.
            effect = (EffectType) Enum.Parse(typeof(EffectType), genericStatEffectSchema.effect);
        }
    }

    #endregion
}

[Serializable]
public class PSSchemaGenericStatEffectSkill
{
    public float damagepercentage;
    public float duration;
    public float valuepercentage;
    public float selfuse;
    public string effect;
}

[Serializable]
public class PSSchemaStatEffectSkill
{
    public float duration;
    public float valuepercentage;
}
