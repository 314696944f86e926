using UnityEngine;

//This action step is here only for block the CharController behavior
public class UsingSkill : ActionStep
{
    public override void Act()
    {
    }

    /// <summary>
    /// True while a skill or the boss controller is acting. Act does nothing.
    /// </summary>
    public override bool Think()
    {
        return controller.IsUsingSkill || (controller.bossController != null && controller.bossController.IsActing);
    }
}
