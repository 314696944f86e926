/*
 * Uses any ready skill, aimed at Vector3.zero, whenever at least one skill is ready and the radar
 * sees enemies.
 */
using UnityEngine;

public class HasEnemiesSkillUse : ActionStep {

    public override void Act() {
        controller.UseAnySkill(Vector3.zero);
    }

    public override bool Think() {
        var skills = controller.motionController.IsAnySkillReady();
        var hasEnemies = controller.radar.HasEnemies;
        return skills && hasEnemies;
    }
}
