/*
 * Two passive skills. One may put a Fear action on the target in the post damage-done phase; the
 * other scales damage dealt to gates. Each sets its skillType in Start and acts only when Use
 * succeeds.
 */
using UnityEngine;

public class FearSkill : PassiveSkill
{
    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.PosDamageDone; }
    }

    /// <summary>
    /// This Start doesn't call base.Start, so the lifeSpan deadline set in Awake is not restarted
    /// and the motion controller is not refreshed.
    /// </summary>
    public override void Start()
    {
        proc = new CriticalController();
        skillType = SkillType.Fear;

        if(this.owner.IsInBattle && this.owner.IsPacifist == false)
        {
            // Warms the pool with ten fear effect prefabs, but only when the owner is in battle
            // and not pacifist.
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.buffsParticles.GetEffectPrefab(this.skillType).gameObject, 10);
        }
    }
    
    public override bool Use()
    {
        // base.Use runs first, so the proc check is only made when the base check passes.
        return base.Use() && proc.Get(procChance);
    }
    
    public void SetFearOnTarget(CharController target)
    {
        Fear fearSkill = target.gameObject.GetComponent<Fear>();
        if(fearSkill == null)
        {
            //Fear is an action, and all actions are charged to a CharController;
            //this one is charged to the target, not the owner.
            fearSkill = target.gameObject.AddComponent<Fear>();
            fearSkill.controller = target;
            fearSkill.Priority = 1000;
            fearSkill.timeLimit = Time.time + DurationTotal;
            target.mind.AddActionStep(fearSkill);
        }
        else
        {
            // A target that already has Fear gets its deadline reset to now plus DurationTotal
            // instead of a second Fear action.
            fearSkill.timeLimit = Time.time + DurationTotal;
        }
            
        target.StatusFeedbackController.Add(this.skillType, this.DurationTotal);
    }
    
    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        if(Use())
        {
            SetFearOnTarget(target);
            return true;
        }
        return false;
    }
    
    public override void CreateUsingSchema(object schema)
    {
        PSSchemaFearSkill fearSchema = schema as PSSchemaFearSkill;
        this.Duration = fearSchema.duration;
    }
}


[System.Serializable]
public class PSSchemaFearSkill
{
    public float duration;
}

public class GateDamageBonusSkill : PassiveSkill
{
    public override SkillTargetType SkillTargetType
    {
        get { return SkillTargetType.Gate; }
    }

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.PreDamageDone; }
    }

    public override void Start()
    {
        skillType = SkillType.GateDamageBonus;
    }
    
    public override bool ResolveSkill(GateTargetable target, ref DamageInfos damage)
    {
        if(Use()) 
        {
            // Bonuses compound: with finalDamageMultiplier 1 and DamageMultiplier 0.25 the result
            // is 1.25, and a second such skill makes it 1.5625.
            damage.finalDamageMultiplier *= 1+this.DamageMultiplier;
            return true;
        }
        return false;
    }
}
