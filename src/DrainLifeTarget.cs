/*
 * Drain step: Act faces the valid target and attacks when it is within attackDistance on X and the
 * character is not acting.
 */
using UnityEngine;

public class DrainLifeTarget : ActionStep {

    public override void Act() {
        controller.StopAndLookToMyTarget();
        controller.Attack();
    }

    public override bool Think() {
        Targetable target = controller.mind.GetValidTarget();
        return target != null && !controller.IsActing && Distance.X(target, controller) <= controller.CurrentStats.attackDistance;
    }
}
