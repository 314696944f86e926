/*
 * Builds the main team stack of eight action steps, each created with its own priority, and passes
 * the array to StackMachine.Init. The movement and formation steps are kept in fields so outside
 * code can fetch them or swap their criteria after construction. The emergency regroup step can
 * only be reached through the array.
 */
using UnityEngine;

[System.Serializable]
public class StackBuilder : StackMachine {

    // following behaviours
    private TeamMovementBehaviour _followBehaviour;
    private TeamCounterSkillBehaviour _counterSkillBehaviour;
    private TeamUseSkillBehaviour _useSkillBehaviour;
    private TeamAssignFormation _assignFormationBehaviour;
    private TeamHold _holdBehaviour;
    private TeamHandleTrappedBehaviour _trappedBehaviour;

	private TeamSafeDistance _safeDistanceBehaviour;
	private TeamProtectGate _protectGateBehaviour;
    private TeamActionStep _protectBase;

    public StackBuilder(Game.AI.Planner planner, AITeamController teamController)
    {
        _holdBehaviour = new TeamHold(1, teamController);
        _followBehaviour = new TeamMovementBehaviour(4, teamController);
        TeamEmergencyRegroup backToCamp = new TeamEmergencyRegroup(12, teamController, 0.3f);
        // When AI skill use is turned off in GameInfo, this step still joins the stack, but with
        // priority 0.
        _useSkillBehaviour = new TeamUseSkillBehaviour(GameInfo.aiCanUseSkills ? 16 : 0, 0.5f, teamController);
        _counterSkillBehaviour = new TeamCounterSkillBehaviour(32, teamController);

		_protectGateBehaviour = new TeamProtectGate(45);

        _assignFormationBehaviour = new TeamAssignFormation(64, 1f, teamController);

        _trappedBehaviour = new TeamHandleTrappedBehaviour(128, teamController);

        // The array order does not follow priority order: the protect-gate step (45) and the
        // regroup step (12) come after the trapped step (128).
        TeamActionStep[] behaviours = new TeamActionStep[8]
                {   _holdBehaviour, _followBehaviour, _counterSkillBehaviour,
                    _useSkillBehaviour, _assignFormationBehaviour, _trappedBehaviour, _protectGateBehaviour, backToCamp};

        base.Init(planner, teamController, behaviours);
    }

    public TeamMovementBehaviour GetMovementBehaviour() {
        return this._followBehaviour;
    }

    public TeamAssignFormation GetAssignFormationBehaviour() {
        return this._assignFormationBehaviour;
    }

    //CAUTION: HACKY
    public void ChangeMovementCriteria(TeamMovementBehaviour.MovementAttackCriteria moveCriteria, TeamMovementBehaviour.AgressorsCriteria attackCriteria)
    {
        // Replaces the movement step's criteria delegates, and the change shows up on that step's
        // next Think.
        this._followBehaviour.AssignCriterias(moveCriteria,attackCriteria);
    }
    public void ChangeFormationCriteria(TeamAssignFormation.Formations formation)
    {
        this._assignFormationBehaviour.ChangeFormation(formation);
    }
}
