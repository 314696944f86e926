/*
 * Attack step that faces the mind's valid target and attacks, counting each call where Attack
 * reports success.
 */
using UnityEngine;

public class AttackTarget : ActionStep {

    public int attackCount = 0;

    public override void Act() {
        controller.StopAndLookToMyTarget();

        if (controller.Attack()) {
            attackCount++;
        }
    }

    public override bool Think() {
        Targetable target = controller.mind.GetValidTarget();
        // The 1.1 factor allows 10% slack beyond attackDistance, measured with FatX.
        return target != null && !controller.IsAttacking && Distance.FatX(target, controller) <= controller.CurrentStats.attackDistance * 1.1f;
    }
}
