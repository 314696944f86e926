/*
 * Follows only a character target that is moving away, its direction equal to the sign of target.X
 * minus controller.X.
 */
using UnityEngine;

public class FollowMovingTarget : FollowTarget {

	public override bool Think() {
        Targetable target = controller.mind.GetValidTarget();
        if (target != null && target is CharController && (target as CharController).IsMoving && (target as CharController).CurrentDirection == Mathf.Sign(target.X - controller.X)) {
           return base.Think();
        }
        return false;
    }
}
