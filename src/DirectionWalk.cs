/*
 * Action step that always claims control and walks the controller in the fixed direction passed to
 * Create; for example, -1 walks toward lower x.
 */
using UnityEngine;

public class DirectionWalk : ActionStep
{
    public float direction;

    public ActionStep Create(int priority, CharController controller, float direction)
    {
        this.direction = direction;
        return base.Create(priority, controller);
    }

    public override void Act()
    {
        controller.Walk(direction, false, false);
    }

    public override bool Think()
    {
        return true;
    }
}
