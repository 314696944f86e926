using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All player skills accept target or position to target, assuming it is the animation.
/// And need to know the animation length before dealing effect
/// </summary>
public class PlayerSkill : Skill
{
    #region Actions

    /// <summary>
    /// When base.Use succeeds, this also tracks the cast animation so IsUsingSkill stays true while
    /// it plays.
    /// </summary>
    public override bool Use()
    {
        bool used = base.Use();
        if (used)
        {
            StartCoroutine(CheckEndAnimation());
        }
        return used;
    }

    protected virtual IEnumerator CheckEndAnimation()
    {
        IsUsingSkill = true;
        // One frame is skipped so the special or powerup animation has begun before it is polled.
        yield return null;

        while (owner.animationController.IsAnimationPlaying("special")
               ||
               owner.animationController.IsAnimationPlaying("powerup"))
        {
    		yield return null;
    	}
        IsUsingSkill = false;
    }

    #endregion
}
