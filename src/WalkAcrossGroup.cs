/*
 * State machine that finds the first Hero enemy with a team, walks to that team's center and on
 * past it, then turns back to face the team. In LookingForGroup, Think stores the team and
 * direction. CrossingGroup keeps the step active until the character is more than
 * groupSeparationDistance beyond the center. Finished waits cycle seconds before starting over,
 * but only if cycle is positive. Mind control resets everything.
 */
using UnityEngine;

public class WalkAcrossGroup : ActionStep {

    public BehaviourState current = BehaviourState.LookingForGroup;
    private TeamController teamToCross;
    public float directionToMove;
    public bool passedGroup = false;
    /// <summary>
    /// This is the Time.time at which Finished resets, and it only applies when cycle is positive,
    /// so the default of -1 never repeats.
    /// </summary>
    public float counter = 0;
    public float cycle = -1;
    private float groupSeparationDistance = 0.5f;

    public enum BehaviourState { LookingForGroup, CrossingGroup, Finished }

    public override void Act() {
        if (!passedGroup) {
            // Before reaching the center the character walks toward the team's X, and afterwards
            // in the stored direction.
            controller.Walk(Mathf.Sign(teamToCross.X - controller.X), false, false);
        }
        else {
            controller.Walk(directionToMove, false, false);
        }
    }

    public override bool Think() {        
        if (controller.HasBuff(EffectType.MindControl)) {
            Reset();
            return false;
        }        

        switch (current) {
            case BehaviourState.LookingForGroup:
                if (TryGetTeamInformation()) {
                    current = BehaviourState.CrossingGroup;
                }
                // The state changes on this call, but Think still returns false here, so Act only
                // starts on the next tick.
                break;

            case BehaviourState.CrossingGroup:
                if (CrossGroup()) {
                    current = BehaviourState.Finished;
                    controller.StopAndLookToDirection((int)-directionToMove);
                    StartCounter();
                    return false;
                }
                else {
                    return true;
                }
            case BehaviourState.Finished:
                if (cycle > 0) {
                    if (Time.time > counter) {
                        Reset();
                    }
                }
                break;
        }

        return false;
    }

    private void Reset() { 
        current = BehaviourState.LookingForGroup;
        passedGroup = false;
        teamToCross = null;
        directionToMove = 0;
    }

    private void StartCounter() {
        counter = Time.time + cycle;
    }

    private bool TryGetTeamInformation() {
        foreach (var enemy in controller.radar.EnemiesMemory) {
            if (enemy is Hero) {
                Hero rangedMember = enemy as Hero;
                if (rangedMember.team != null) {
                    teamToCross = rangedMember.team;
                    directionToMove = Mathf.Sign(teamToCross.X - controller.X);

                    // Rejects a team centered within groupSeparationDistance of either level
                    // bound, where the character could not get that far past it.
                    if (teamToCross.CenterX - groupSeparationDistance < LevelManager.GetInstance().modeController.MinCharacterX || teamToCross.CenterX + groupSeparationDistance > LevelManager.GetInstance().modeController.MaxCharacterX) {
                        return false;
                    }

                    return true;
                }
            }
        }
        return false;
    }

    private bool CrossGroup() {
        if (!passedGroup) {
            // The center counts as reached within 0.05 on X.
            passedGroup = Distance.X(teamToCross.CenterX, controller.X) < 0.05f;
        }

        if (passedGroup && Distance.X(teamToCross.CenterX, controller.X) > groupSeparationDistance) {
            current = BehaviourState.Finished;
            return true;
        }

        return false;
    }
}
