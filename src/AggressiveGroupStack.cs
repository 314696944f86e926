/*
 * Builds a two-step stack, TeamHold at priority 1 and TeamSafeDistance at priority 2, and hands it
 * to Init with the planner.
 */
using UnityEngine;



public class AggressiveGroupStack : StackMachine {

    public AggressiveGroupStack (Game.AI.Planner planner, AITeamController teamController) {
        TeamActionStep[] behaviours = new TeamActionStep[2];

        behaviours[0] = new TeamHold(1, teamController);
        behaviours[1] = new TeamSafeDistance(2);

        Init(planner, teamController, behaviours);
    }
}
