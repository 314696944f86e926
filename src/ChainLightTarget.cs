/*
 * Chain-lightning step that gathers live radar targets on one side of the character, nearest
 * first, and hands them to the main attack skill. Think rebuilds the group only while the
 * character is neither acting nor attacking, and clears it otherwise. Act makes the nearest one
 * the mind's target, starts the chain with chainTime, then attacks. The group size grows with
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainLightTarget : ActionStep {

    public int maxTargets = 5;
    public float chainTime = 0.2f;
    /// <summary>
    /// Null means there is no usable group; Think writes it and Act reads it.
    /// </summary>
    Targetable[] targets = null;

    public override void Act() {
        if (targets != null) {
            controller.mind.Target = targets[0];
            controller.StopAndLookToMyTarget();

			((controller.motionController.MainAttack as ChainLightAttackSkill)).ChainLighting(targets, chainTime);
            controller.Attack();
        }
    }

    public override bool Think() {
        if (!controller.IsActing && !controller.IsAttacking) {
            // Integer division: levels 0–24 allow 2 targets, 25–49 allow 3, and level 50 allows 4.
            targets = GetTargets(controller, controller.status.level / 25 + 2);
        }
        else {
            targets = null;
        }
        return !(targets == null);
    }

    public static Targetable[] GetTargets(CharController controller, int maxTargets) {
        
        Radar radar = controller.radar;

        if (radar.TargetsCount > 0) {
            List<Targetable> backSide = new List<Targetable>();
            List<Targetable> frontSide = new List<Targetable>();

            foreach (Targetable target in radar.TargetsMemory) {
                if (!target.IsDead()) {
                    // Targets with smaller X go to frontSide; equal or larger X goes to backSide.
                    if (target.X < controller.X) {
                        frontSide.Add(target);
                    }
                    else {
                        backSide.Add(target);
                    }
                }
            }

            var regions = new List<Targetable>[] { backSide, frontSide };

            foreach (var region in regions) {
                region.Sort((a, b) => {
                    var distanceA = Distance.X(a, controller);
                    var distanceB = Distance.X(b, controller);

                    if (distanceA > distanceB) {
                        return 1;
                    }
                    else if(distanceA < distanceB) {
                        return -1;
                    }
                    else {
                        return 0;
                    }
                });
            }

            // frontSide wins only when it holds strictly more targets and its nearest is within
            // attackDistance. Otherwise backSide is tried with the same range check, and if both
            // fail the result is null.
            if (frontSide.Count > backSide.Count && Distance.X(frontSide[0], controller) <= controller.CurrentStats.attackDistance) {
                return GetTargetsFromOrderedList(frontSide, maxTargets);
            }
            else if (backSide.Count > 0 && Distance.X(backSide[0], controller) <= controller.CurrentStats.attackDistance){
                return GetTargetsFromOrderedList(backSide, maxTargets);
            }

            return null;

        }

        return null;
    }

    private static Targetable[] GetTargetsFromOrderedList(List<Targetable> orderedList, int maxTargets) {
        // Keeps the first min(count, maxTargets) entries, so 7 sorted targets with a max of 3 give
        // the nearest 3.
        var count = Mathf.Min(orderedList.Count, maxTargets);
        Targetable[] targets = new Targetable[count];
        orderedList.CopyTo(0, targets, 0, count);
        return targets;
    }
}
