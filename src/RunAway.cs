/*
 * Always-active step that walks away from the level's team, or in a fixed direction once
 * SetDirection has been called.
 */
using UnityEngine;

public class RunAway : ActionStep {

    public float direction = 0;

    bool overrideDirection = false;

    public void SetDirection(WalkDirection walkDirection) {
        // Any value other than Left maps to 1.
        direction = (walkDirection == WalkDirection.Left) ? -1: 1;
        overrideDirection = true;
    }

    public override void Act() {

        if (!overrideDirection)
            direction = Mathf.Sign(controller.transform.position.x - LevelManager.GetInstance().team.X);

        controller.Walk(direction, false, true);
    }

    public override bool Think() {
        return true;
    }
}
