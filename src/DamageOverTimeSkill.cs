/*
 * Passive skill that, after damage is dealt, may poison the struck character. ResolveSkill stores
 * the target, then Use rolls the proc and adds a poison buff scaled by that character's maximum
 * life.
 */
using UnityEngine;

public class DamageOverTimeSkill : PassiveSkill {

    public CharController target;
    public float damagePercentage;
    public float tickTime;

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get
        {
            return PassiveSkillUpdatePolitics.PosDamageDone;
        }
    }

    public override void Start()
    {
        base.Start();

        proc = new CriticalController();
        skillType = SkillType.DamageOverTime;

        // Ten copies of the matching effect are pooled only when the owner will fight.
        if(owner.IsInBattle && !owner.IsPacifist)
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillType).gameObject, 10);
    }

    public override void CreateUsingSchema(object schema)
    {
        var s = schema as PSSchemaDamageOverTimeSkill;
        damagePercentage = s.damagepercentage;
        Duration = s.duration;
        tickTime = s.ticktime;
    }      

    public override bool Use()
    {
        // The proc is rolled first, so a failed roll skips the null checks and base.Use.
        if(proc.Get(procChance) && target != null && owner != null && base.Use())
        {
            // The poison amount is damagePercentage times the target's max life, e.g. 0.05 with
            // 400 max life gives 20.
            target.AddBuffToMyself(new Buff(Duration, EffectType.Poison, damagePercentage * target.status.currentStats.maxLife, tickTime));
            target.StatusFeedbackController.Add(skillType, Duration);

            return true;
        }
        return false;
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        this.target = target;
        return Use();
    }
}
