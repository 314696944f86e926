/*
 * Base for passive skills that react to damage and heal events instead of being cast. Each
 * subclass names the one event list it joins through UpdatePolitics and overrides the matching
 * ResolveSkill overload. A positive lifeSpan gives the skill a deadline that is checked every
 * Update, after which the component destroys itself.
 */
using UnityEngine;

public abstract class PassiveSkill : Skill
{
    protected float counter;
    public float procChance;
    public float lifeSpan = -1;
    protected CriticalController proc;
    public abstract PassiveSkillUpdatePolitics UpdatePolitics { get; }


    public virtual SkillTargetType SkillTargetType
    {
        get { return SkillTargetType.CharController; }
    }

    public override void Awake()
    {
        base.Awake();
        proc = new CriticalController();
        // Awake and Start both set the deadline, so Init or Start restarts it; for example,
        // lifeSpan 5 started at time 10 gives counter 15.
        counter = Time.time+lifeSpan;
    }
    
    public virtual void Start()
    {
        counter = Time.time+lifeSpan;
        owner.motionController.Refresh();
    }
    
    public virtual void CreateUsingSchema(object schema)
    {
    }
    
    public void Init()
    {
        Start();
    }
    
    public override void Update()
    {
        base.Update();
        if(HasLifeSpanEnded) 
        {
            Destroy(this);
            owner.motionController.Refresh();
        }
    }
    
    public bool HasLifeSpanEnded
    {
        get {
            // The default lifeSpan of -1, or a lifeSpan of 0, never expires.
            return lifeSpan > 0 && counter <= Time.time;
        }
    }
    
    public virtual bool ResolveSkill(CharController target, ref DamageInfos damage) 
    {
        // Damage events against a character still run Use() when a subclass doesn't override this;
        // the other overloads do nothing and return false.
        return Use();
    }
    
    public virtual bool ResolveSkill(CharController target, ref HealInfos damage) 
    {
        return false;
    }
    //- Gates
    public virtual bool ResolveSkill(GateTargetable target, ref DamageInfos damage) 
    {
        return false;
    }
    
    public virtual bool ResolveSkill(GateTargetable target, ref HealInfos damage) 
    {
        return false;
    }
}
