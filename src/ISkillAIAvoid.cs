/*
 * Decides whether to avoid a skill; the out parameters give a direction, a time and a target, and
 * must be set even when it returns false.
 */
using UnityEngine;

public interface ISkillAIAvoid {
    bool AvoidSkill(out int direction, out float time, out CharController target);
}
