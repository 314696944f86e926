/*
 * Defines a string-backed enumeration type and a composite step that picks one of its child steps
 * each tick. Think tries the children from the end of the list backwards and keeps the first that
 * accepts; Act then forwards to that child. Init must run before Think, and Think must succeed
 * before Act.
 */
using System.Collections.Generic;

using UnityEngine;

using Game.AI;

public class EnumTeamStrategyStep
{
    /// <summary>
    /// The protected constructor lets subclasses add further named values beside None.
    /// </summary>
    protected EnumTeamStrategyStep(string value) { Value = value; }

    public static readonly EnumTeamStrategyStep None = new EnumTeamStrategyStep("None");

    public override string ToString() { return Value; }

    public string Value { get; private set; }
}

public class TeamStrategyStep : TeamActionStep
{
    protected List<TeamActionStep> _strategyBehaviours;
    public GameObject _behavioursHolder;
    protected TeamActionStep currentStep;

    protected Dictionary<EnumTeamStrategyStep, TeamActionStep> _steps;

    public TeamStrategyStep (int priority, AITeamController team) : base(priority, team) 
	{
        _steps = new Dictionary<EnumTeamStrategyStep, TeamActionStep>();
    }

    public override void Act()
    {
        currentStep.Act();
    }

    public override bool Think()
    {

        for (int i = _strategyBehaviours.Count - 1; i >= 0; i--)
        {
            if (_strategyBehaviours[i].Think())
            {
                currentStep = _strategyBehaviours[i];
                return true;
            }
        }

        return false;
    }

    public override void Init(AITeamController team){
        base.Init(team);

        _strategyBehaviours = new List<TeamActionStep>();

        // Sorting by ascending priority puts the highest priority last, which is the entry Think's
        // backward scan tries first.
        _strategyBehaviours.Sort(delegate(TeamActionStep b1, TeamActionStep b2)
        {
            return b1.Priority.CompareTo(b2.Priority);
        });
    }

    public override string Log()
    {
        if (currentStep != null)
        {
            return base.Log() + ":" + currentStep.Log();
        }

        return base.Log();
    }
}
