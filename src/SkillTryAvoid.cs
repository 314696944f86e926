/*
 * A predicate over a team controller and a skill that also outputs a time value.
 */
using UnityEngine;

public delegate bool SkillTryAvoid(out float time, AITeamController teamController, Skill skill);
