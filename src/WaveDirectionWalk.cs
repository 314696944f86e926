/*
 * Walks toward the level team's X unless the radar sees enemies while the character is inside the
 * terrain limits.
 */
using UnityEngine;

public class WaveDirectionWalk : ActionStep {

    public float direction = 0;

    public override void Act(){
        controller.Walk(direction, false, false);
    }

    public override bool Think() {
        Radar radar = controller.radar;
        if (radar != null) {
            if (radar.HasEnemies && IsInTerrainLimits()) {
                return false;
            }
        }

        TeamController team = LevelManager.GetInstance().team;
        direction = Mathf.Sign(team.X - controller.X);

        return true;
    }

    bool IsInTerrainLimits() {
        // The negative margin widens the limits by 0.25 on each side, from min minus 0.25 to max
        // plus 0.25.
        var margin = 0.25f * -1;

        return (controller.X > LevelManager.GetInstance().modeController.MinCharacterX + margin && controller.X < LevelManager.GetInstance().modeController.MaxCharacterX - margin);
    }
}
