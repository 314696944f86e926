/*
 * Passive skill that raises outgoing damage more the lower the owner's life is.
 */
using UnityEngine;


public class EnrageSkill : PassiveSkill {

    public float damageRatio;

    public float DamageRatio
    {
        // damageRatio acts as a percentage reached at zero life: 25 of 100 life with damageRatio
        // 40 gives 0.75 × 0.4 = 0.3, and full life gives 0.
        get { return (1 - (owner.status.currentLife / owner.status.currentStats.maxLife)) * 0.01f * damageRatio; }
    }

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get
        {
            return PassiveSkillUpdatePolitics.PreDamageDone;
        }
    }

    public override void Start()
    {
        skillType = SkillType.Enrage;
        procChance = 1.0f;
    }

    public override bool Use()
    {
        if(base.Use())
        {
            return true;           
        }
        return false;
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        if(Use())
        {
            // Scales the existing multiplier rather than replacing it, so 0.3 turns 1 into 1.3.
            damage.finalDamageMultiplier *= 1 + DamageRatio;
            return true;
        }
        return false;
    }

    public override void CreateUsingSchema(object schema)
    {
        var s = schema as PSSchemaEnrageSkill;
        damageRatio = s.damageratio;
    }
}
