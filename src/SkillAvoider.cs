/*
 * Predicates over an AI team controller and a skill; the second also outputs an Action.
 */
using System;
using UnityEngine;

public delegate bool SkillAvoider(AITeamController teamController, Skill skill, float restingTime);

public delegate bool SkillAvoiderActions(AITeamController teamController, Skill skill, out Action act);
