/*
 * Passive skill that, after damage is dealt, may heal the owner by a share of the final damage.
 */
using UnityEngine;

public class DrainLifeSkill : PassiveSkill {

    public float drainRate;

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get
        {
            return PassiveSkillUpdatePolitics.PosDamageDone;
        }
    }

    public void Setup()
    {
        // counter holds an absolute expiry time, the current time plus lifeSpan.
        counter = Time.time + lifeSpan;
    }

    public float DrainRate
    {
        get { return drainRate; }
    }

    public bool UseDrain
    {
        // Each read makes a fresh proc roll.
        get { return proc.Get(procChance); }
    }

    public override void Start()
    {
        // Start does not call base.Start; it only sets the proc roller and skill type.
        proc = new CriticalController();
        skillType = SkillType.DrainLife;
    }

    public override bool Use()
    {
        return base.Use() && proc.Get(procChance);
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        if (Use())
        {
            var h = new HealInfos();
            // The heal is final damage times drainRate, e.g. 120 at 0.1 heals 12.
            h.baseHeal = damage.CalculateFinalDamage() * drainRate;
            DamageManager.Instance.TakeDirectHeal(owner, h);
            return true;
        }
        return false;
    }

    public override void CreateUsingSchema(object schema)
    {
        var s = schema as PSSchemaDrainLifeSkill;
        drainRate = s.drainrate;
    }

}
