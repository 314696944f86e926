/*
 * Passive skill that, after damage is taken, may return a share of the final damage to the given
 * character.
 */
using UnityEngine;


public class DamageReflectionSkill : PassiveSkill {

    public CharController target;
    public float reflectionPercentage;

    public float ReflectionPercentage
    {
        get { return reflectionPercentage; }
    }
        
    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get
        {
            return PassiveSkillUpdatePolitics.PosDamageTaken;
        }
    }

    public override void Start()
    {
        skillType = SkillType.ReflectDamage;

        base.Start();
    }

    public override bool Use()
    {
        // base.Use is checked first, so the proc is rolled only when it passes.
        return base.Use() && proc.Get(procChance);
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        if(Use() && !target.Untouchable)
        {
            // The reflected amount is final damage times the percentage, e.g. 200 at 0.25 deals
            // 50.
            DamageManager.Instance.TakeDamage(target, damage.CalculateFinalDamage() * ReflectionPercentage, false);
            return true;
        }
        return false;
    }

    public override void CreateUsingSchema(object schema)
    {
        if(schema != null)
        {
            var s = schema as PSSchemaDamageReflectionSkill;
            reflectionPercentage = s.reflectionpercentage;
        }
        else
        {
            // With no schema the percentage keeps its prior value, zero by default, so nothing is
            // reflected.
            Debug.LogWarning("Damage Reflection missing from table.");
        }
    }
}
