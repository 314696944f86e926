/*
 * Pulls the team back when the Planner threat level exceeds 6, GetMiddleIndexChar is a Hero, and a
 * hero of the other side is found before all own-side heroes along the enemy direction. Act starts
 * a 2-second stop with StopCondition, then walks opposite EnemyDirection.
 */
using System;
using System.Collections.Generic;
using Midgard;
using Game.AI;

public class TeamSafeDistance : TeamActionStep
{
    public TeamSafeDistance(int priority)
        : base(priority, null)
    {
    }
    
    public override bool Think()
    {
        return _teamController.EnemyDirection != 0 && RunAwayCriteria();
    }

    public override void Act()
    {
        _teamController.StopForSeconds(2f, StopCondition);
        _teamController.Walk(-_teamController.EnemyDirection);
    }

    private bool RunAwayCriteria()
    {
        // middleHero is used only as a non-null check.
        var middleHero = _teamController.GetMiddleIndexChar() as Hero;
        var threatLevel = Planner.Instance.ThreatLevel;
        return HasEnemyBetweenTeamMembers() && middleHero != null && threatLevel > 6;
    }
    
    private bool HasEnemyBetweenTeamMembers()
    {
        var dir = _teamController.EnemyDirection;
        if (dir != 0)
        {
            // Both rosters are merged into one list, and teamCount keeps the size of the own
            // roster.
            var team = new List<Hero>(_teamController.GetAliveMembers());
            var teamCount = team.Count;
            team.AddRange(_teamController.GetEnemyTeam().GetAliveMembers());
            // Sorting by X toward the enemy means iteration starts at the hero farthest from the
            // enemy. dir<0 sorts descending because the enemy is on the left.
            team.Sort((x, y) =>
            {
                if (dir < 0)
                {
                    return y.X.CompareTo(x.X);
                }
                if (dir > 0)
                {
                    return x.X.CompareTo(y.X);
                }
                return 0;
            });
            var memberCount = 0;
            foreach (var member in team)
            {
                // A hero counts as own side when on this team without MindControl, or on another
                // team with MindControl.
                if ((member.team == _teamController && !member.HasBuff(EffectType.MindControl)) || (member.team != _teamController && member.HasBuff(EffectType.MindControl)))
                {
                    memberCount++;
                    continue;
                }
                // Own X at 1, 3, 5 with an enemy at 4 and dir 1 gives the order 1, 3, 4, 5. At 4
                // the count is 2 < 3, so the result is true. With the enemy at 6 instead, the
                // count reaches 3 and the result is false.
                if (memberCount < teamCount)
                {
                    return true;
                }
                // When mind-controlled enemies push memberCount past teamCount, neither branch
                // fires and the loop keeps going.
                if (memberCount == teamCount)
                {
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Compares the own hero farthest toward the enemy with the enemy hero nearest to the team. The
    /// result is true when that enemy lies outside the range returned for the own hero's type. For
    /// example, with dir 1, range (2,7) and the enemy at 8, it is true.
    /// </summary>
    private bool StopCondition(AITeamController team)
    {
        var dir = _teamController.EnemyDirection;
        if (dir == 0)
        {
            return false;
        }
        Hero team1End = null;
        Hero team2End = null;
        if (dir < 0)
        {
            team1End = _teamController.GetLeftmostXChar() as Hero;
            team2End = _teamController.GetEnemyTeam().GetRightmostXChar() as Hero;
        }
        else if (dir > 0)
        {
            team1End = _teamController.GetRightmostXChar() as Hero;
            team2End = _teamController.GetEnemyTeam().GetLeftmostXChar() as Hero;
        }
        return team1End != null && team2End != null && ((dir < 0 && _teamController.CheckAttackRange(team1End.CharType).x > team2End.X) || (dir > 0 && _teamController.CheckAttackRange(team1End.CharType).y < team2End.X));
    }
}
