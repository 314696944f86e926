/*
 * Narrows TeamFollowAssureAttack so that every living non-healer member is selected, and stopping
 * needs all of them to have attacked recently.
 */
using System.Collections.Generic;
using Midgard;
using UnityEngine;

public class TeamFollowAssureEveryoneAttack : TeamFollowAssureAttack
{
    public TeamFollowAssureEveryoneAttack(int priority, AITeamController team)
        : base(priority, team)
  { }

    /// <summary>
    /// dir is not consulted, and the list keeps GetAliveMembers order.
    /// </summary>
    protected override List<Hero> SelectionCriteria(float dir)
    {
        var targetList = new List<Hero>();
        foreach (var hero in _teamController.GetAliveMembers())
        {
            if (hero.charType != CharType.Healer)
                targetList.Add(hero);
        }
        return targetList;
    }

    public override bool StopCondition(AITeamController team)
    {
        foreach (var hero in team.GetAliveMembers())
        {
            // Any non-healer for which CheckLastAttackTimeRange(2f) fails makes the result false.
            // With only healers alive, or no one alive, it returns true.
            if (hero.charType == CharType.Healer || (hero.charType != CharType.Healer && hero.GetMemory().CheckLastAttackTimeRange(2f)))
                continue;
            return false;
        }
        return true;
    }
}
