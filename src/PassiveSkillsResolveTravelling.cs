/*
 * A passive skill that, in the post damage-done phase, may push the target along the x axis for a
 * time set by its schema.
 */
using UnityEngine;

public class KnockBackSkill : PassiveSkill
{
    public CharController target;
    public float knockbackRange;
    public float knockbackTime;

    public float Range { get { return knockbackRange; } }
    public float KnockTime {get { return knockbackTime; }}

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.PosDamageDone; }
    }

    public override void Start()
    {
        this.skillType = SkillType.KnockBack;
    }

    public override bool Use()
    {
        // The base check runs first, then the proc.
        return base.Use() && proc.Get(this.procChance);
    }
    
    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        if(Use())
        {
            // The push points away from the owner: owner X 2, target X 5 and range 3 give (3, 0,
            // 0). Equal X values give a positive push, since Mathf.Sign(0) is 1.
            target.StartCoroutine(target.ApplyKnockBack(new Vector3(this.knockbackRange*Mathf.Sign(target.X - owner.X), 0, 0), this.knockbackTime));
            return true;
        }
        return false;
    }

    public override void CreateUsingSchema(object schema)
    {
        PSSchemaKnockBackSkill knockSchema = schema as PSSchemaKnockBackSkill;
        this.knockbackRange = knockSchema.knockbackrange;
        this.knockbackTime = knockSchema.knockbacktime;
    }
}

[System.Serializable]
public class PSSchemaKnockBackSkill
{
    public float knockbackrange;
    public float knockbacktime;
}
