/*
 * Runs a priority-ordered list of team behaviours. On each Update it asks them, highest Priority
 * first, whether they apply, and lets the first that agrees act. A timed stop, optionally ended
 * early by a condition, suspends this. Init must run before Update, since it creates the list,
 * initializes each behaviour and sorts them.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.AI;

/* StackMachine
 * 
 * Runs the highest priority behaviour that accepts the current situation.
 * 
 */
[System.Serializable]
public class StackMachine
{
    private List<TeamActionStep> _behaviours;
    private TeamActionStep _lastStep;
    private AITeamController _teamController;
    private bool _debug;
    public AILog _log;
    private float _stopCounter;
    private AITeamStopCondition _stopCondition;
    private bool _isStopped;

    protected Planner _planner;

    public AILog Log { get { if (_log == null) _log = new AILog();  return _log; } }
    public bool IsStopped { get { return _isStopped; } }

    /// <summary>
    /// Sets a deadline seconds from now and halts the team's walking; the condition, if given, can
    /// end the stop early.
    /// </summary>
    public void StopForSeconds(float seconds, AITeamStopCondition condition) 
    {
        _stopCondition = condition;
        _stopCounter = Time.time + seconds;
        _teamController.Walk(0);
    }

    /// <summary>
    /// Returns true while the deadline lies ahead and the condition is false; a true condition
    /// clears the deadline, so the stop ends at once.
    /// </summary>
    private bool TestStopCounter()
    {
        bool condition = _stopCondition != null && _stopCondition(_teamController);
        if (_stopCounter > Time.time || condition)
        {
            if (condition)
                _stopCounter = 0;
            else
                return true;
        }

        return false;
    }

    public void Init(Planner planner, AITeamController teamController, TeamActionStep[] behaviours)
    {
        _planner = planner;
        _behaviours = new List<TeamActionStep>();
        this._teamController = teamController;
        foreach (TeamActionStep behaviour in behaviours) {
            behaviour.Init(this._teamController);
            _behaviours.Add(behaviour);
        }
        SortBehaves();
        _debug = true;
    }

    public virtual void Update()
    {
        if (_behaviours.Count == 0 || TestStopCounter())
        {
            _isStopped = true;
            return;
        }

        _isStopped = false;
        // The list is sorted ascending, so walking from the end tries the highest Priority first.
        for (int i = _behaviours.Count - 1; i >= 0; --i)
        {
            if (_behaviours[i].Think())
            {
                _lastStep = _behaviours[i];
                break;
            }
        }
        // _lastStep is never cleared, so if no behaviour accepts on this call, the previously
        // chosen step acts again; it is null only until some behaviour has accepted.
        if (_lastStep == null) return;
        _lastStep.Act();
        if (_debug) Log.Log(_lastStep.Log());
    }

    public void SortBehaves()
    {
        _behaviours.Sort((b1, b2) => b1.Priority.CompareTo(b2.Priority));
    }

    /// <summary>
    /// Unlike Init, this does not call Init on the added behaviour.
    /// </summary>
    public void AddBehaviour(TeamActionStep behaviour)
    {
        _behaviours.Add(behaviour);
        SortBehaves();
    }        
}

/* TestRenmeroGroupStack
 * 
 * Test AI to make him fight alongside the player on specific situations.
 * 
 */
public class TestRenmeroGroupStack : StackMachine
{
    private TeamActionStep _teamHold;
    private TeamActionStep _teamMove;
    private TeamActionStep _teamCounterSkill;
    
    /// <summary>
    /// Passes three steps to Init, which initializes them with the team and orders them by
    /// Priority.
    /// </summary>
    public TestRenmeroGroupStack(Planner planner, AITeamController teamController)
    {
        _teamHold = new TeamHold(1, teamController);
        TeamActionStep[] steps = new TeamActionStep[3]
        {
            _teamHold,
            new TeamFollowAssureEveryoneAttack(2, teamController),
            new TeamAssignFormation(8, 1, teamController),
        };
        base.Init(planner, teamController, steps);
    }
}
