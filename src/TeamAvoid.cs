/*
 * Makes the team retreat by walking opposite EnemyDirection when teamList[1] stands inside the
 * attack range of an enemy hero remembered by the radar. Think looks for heroes carrying a
 * RangedAttackSkill or MeleeAttackSkill component and asks each hero's own team for the range of
 * its type, as an x interval. Act only walks.
 */
using System.Linq;
using Midgard;
using UnityEngine;

public class TeamAvoid : TeamActionStep
{
    public TeamAvoid(int priority, AITeamController team)
        : base(priority, team)
    { }

    public override void Act()
    {
        _teamController.Walk(-_teamController.EnemyDirection);
    }

    public override bool Think()
    {
        // EnemyDirection 0 means no enemy side is known, so no retreat is considered.
        if (_teamController.EnemyDirection != 0 && _teamController.teamList.Count() > 1)
        {
            var rangedHero = GetEnemyRanged();
            // Checks the first ranged enemy in radar memory, then the first melee one. Either
            // range covering teamList[1] triggers the retreat; skipped when teamList has fewer
            // than two entries.
            if (rangedHero != null && Contain(rangedHero.team.CheckAttackRange(rangedHero.CharType), _teamController.teamList[1].X))
                return true;
            var meleeHero = GetEnemyMelee();
            if (meleeHero != null && Contain(meleeHero.team.CheckAttackRange(meleeHero.CharType), _teamController.teamList[1].X))
                return true;
        }
        return false;
    }

    private Hero GetEnemyRanged()
    {
        // Returns the first match in TargetsMemory order. The "as Hero" cast yields null for a
        // non-Hero target, and the range check is then skipped.
        foreach (var target in _teamController.radar.TargetsMemory)
        {
            if (target.GetComponent<RangedAttackSkill>() != null)
                return target as Hero;
        }
        return null;
    }

    private Hero GetEnemyMelee()
    {
        foreach (var target in _teamController.radar.TargetsMemory)
        {
            if (target.GetComponent<MeleeAttackSkill>() != null)
                return target as Hero;
        }
        return null;
    }

    /// <summary>
    /// Inclusive interval test with vec.x as the low end and vec.y as the high end, e.g. (2,6)
    /// contains 6 but not 6.1.
    /// </summary>
    private bool Contain(Vector2 vec, float value)
    {
        return value >= vec.x && value <= vec.y;
    }
}
