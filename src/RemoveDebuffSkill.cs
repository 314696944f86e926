/*
 * Clears the target's debuffs at the pre-heal stage when the proc roll succeeds and base.Use
 * allows it.
 */
using UnityEngine;

public class RemoveDebuffSkill : PassiveSkill 
{
    #region Public Properties

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.PreHealDone; }
    }

    #endregion

    #region Public Methods

    public override void Start()
    {
        base.Start();
        skillType = SkillType.RemoveDebuff;
    }

    public override bool Use()
    {
        // The roll comes first, so base.Use is reached only after a successful roll.
        return proc.Get(procChance)
               && base.Use();
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        if (Use())
        {
            target.RemoveDebuffs();
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion
}
