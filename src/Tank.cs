/*
 * Walks the character in a stored direction without ever claiming control; TankCaseFriends points
 * it at the target when the radar has friends and that target is targeting this character.
 */
using UnityEngine;

public class Tank : ActionStep
{
    protected float direction;

    public Tank()
    {
    }

    public override void Act()
    {
        controller.Walk(direction, false, false);
    }

    public override bool Think()
    {
        return false;
    }

    protected virtual bool TankCaseFriends()
    {
        if (controller.radar.HasFriends && controller.mind.IsMyTargetTargetingMe())
        {
            direction = Mathf.Sign(controller.mind.Target.X - controller.X);

            return true;
        }

        return false;
    }
}
