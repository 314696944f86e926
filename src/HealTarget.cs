/*
 * Act faces the valid target and attacks when it is within attackDistance on X and its life
 * percentage is below 1.
 */
using UnityEngine;

public class HealTarget : ActionStep {

    public override void Act() {
        controller.StopAndLookToMyTarget();
        controller.Attack();
    }

    public override bool Think() {
        Targetable target = controller.mind.GetValidTarget();

        return target != null && Distance.X(target, controller) <= controller.status.currentStats.attackDistance && target.GetLifePercentage() < 1;
    }
}
