/*
 * Walks the controller toward its mind's target when Think allows it. The controller must not be
 * attacking, and the valid target must be reachable. The target must lie within followDistance of
 * the team center yet farther than maxFollowDistance from the hero. The team must be still unless
 * the hero is mind-controlled, and the way must be open.
 */
using UnityEngine;

public class PlayerFollowTarget : ActionStep
{
    public float followDistance;
    public float maxFollowDistance;

    public ActionStep Create(int priority, CharController controller, float followDistance)
    {
        // maxFollowDistance defaults to 0.1.
        return Create(priority, controller, followDistance, 0.1f);
    }

    public ActionStep Create(int priority, CharController controller, float followDistance, float maxFollowDistance)
    {
        this.followDistance = followDistance;
        this.maxFollowDistance = maxFollowDistance;
        return base.Create(priority, controller);
    }

    public override void Act()
    {
        // Act reads mind.Target each frame and recomputes the sign of the walk from its x.
        float sign = Mathf.Sign(controller.mind.Target.X - controller.X);
        controller.Walk(sign, false, false);
    }

    public override bool Think()
    {
        if (controller.IsAttacking)
        {
            return false;
        }

        Hero me = controller as Hero;
        Targetable target = me.mind.GetValidTarget();

        if (target != null && me.CanMoveTo(target))
        {
            float distanceDiff_x = Distance.FatX(target, me);
            // This is the target's distance from the team center minus the target's radius.
            float distanceDiff_x_previous = Distance.X(target.X, me.team.CenterX) - target.GetRadius();
            // For example, with followDistance 2 and max 0.1, a target 1.5 from the center and 0.4
            // from the hero qualifies; at 0.05 from the hero it does not.
            if (!(distanceDiff_x_previous < followDistance && distanceDiff_x > maxFollowDistance))
            {
                return false;
            }

            // While the team moves, only a mind-controlled hero keeps following.
            if (me.team.IsMoving
                && !controller.HasBuff(EffectType.MindControl))
            {
                return false;
            }


            float sign = Mathf.Sign(target.X - controller.X);

            if (!CanMoveTowards(sign))
            {
                return false;
            }

            return true;
        }
        return false;
    }
}
