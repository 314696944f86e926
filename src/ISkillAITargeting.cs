/*
 * Tries to pick a skill target, handing back both a character and a position.
 */
using UnityEngine;

public interface ISkillAITargeting {
    bool TryToAssignTarget(out CharController target, out Vector3 targetPosition);
}
