/*
 * Gathers the settings of each passive skill into one [Serializable] object, one field per skill,
 * grouped into ally effects, negative passives and useful passives.
 */
using System;

[Serializable]
public class SchemaTBTablePassiveSkills
{
    /// <summary>
    /// Several skills share PSSchemaStatEffectSkill, so the field name, not the type, tells them
    /// apart.
    /// </summary>
    public PSSchemaStatEffectSkill AllyArmorIncrease;
    public PSSchemaAllyMagicalArmorSkill AllyMagicalArmorIncrease;
    public PSSchemaStatEffectSkill AllyAttackSpeedIncrease;
    public PSSchemaStatEffectSkill AllyDamageIncrease;
    public PSSchemaStatEffectSkill AllySpellDamageReduction;
    public PSSchemaAllyReflectDamageSkill AllyReflectDamage;

    /// Negative Passives
    public PSSchemaStatEffectSkill ArmorReduction;
    public PSSchemaStatEffectSkill DamageReduction;
    public PSSchemaDamageOverTimeSkill DamageOverTime;
    public PSSchemaDamageReflectionSkill ReflectDamage;
    public PSSchemaDrainLifeSkill DrainLife;
    public PSSchemaEnrageSkill Enrage;
    public PSSchemaExplodeOnKillSkill ExplodeOnKill;
    public PSSchemaFearSkill Fear;
    public PSSchemaKnockBackSkill KnockBack;
    public PSSchemaSilenceSkill Silence;
    public PSSchemaSlowSkill Slow;
    public PSSchemaStatEffectSkill SpellImmunity;
    /// <summary>
    /// StatEffect uses its own generic stat type, unlike the named stat skills around it.
    /// </summary>
    public PSSchemaGenericStatEffectSkill StatEffect;
    public PSSchemaStunSkill Stun;

    /// Useful
    public PSSchemaBlockPassiveSkill BlockAttack;
    public PSSchemaKillBonusDamageSkill KillBonusDamage;
    public PSSchemaRegenSkill Regen;
}
