/*
 * Makes the owner jump with 1.5 and marks the skill in use when base.Use passes and a valid target
 * exists.
 */
using UnityEngine;

public class CastleBossJumpSkill : Skill {

    
    public GameObject[] summons;
    public int randomCountToInvoke = 3;

    public override bool Use()
    {
        Targetable target = owner.mind.GetValidTarget();

        if (base.Use() && target!=null)
        {
            owner.Jump(1.5f);

            IsUsingSkill = true;
            return true;
        }

        return false;
    }
}
