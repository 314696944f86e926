/*
 * Backs the team away from the closest enemy when it sits in the band between the full team attack
 * range edge and the edge scaled by 0.8, and the enemy team's CurrentDirection differs from dir.
 * Act walks opposite EnemyDirection.
 */
using Midgard;

public class TeamKite : TeamActionStep
{
    public TeamKite(int priority, AITeamController team)
        : base(priority, team)
    { }

    public override void Act()
    {
        _teamController.Walk(-_teamController.EnemyDirection);
    }

    public override bool Think()
    {
        var dir = _teamController.EnemyDirection;
        if (dir != 0)
        {
            var enemy = _teamController.GetEnemyTeam();
            var aArea = _teamController.GetTeamAttackRange();
            var kArea = _teamController.GetTeamAttackRange(0.8f);
            var targetInf = _teamController.GetClosestEnemy();
            // Worked case: dir 1, aArea.y 10, kArea.y 8. An enemy at 9 returns true, while 7 (too
            // close) or 11 (out of range) return false. For dir<0 the same test uses the x ends.
            if (targetInf != null && dir != enemy.CurrentDirection &&
                ((dir < 0 && aArea.x < targetInf.X && kArea.x > targetInf.X) ||
                (dir > 0 && aArea.y > targetInf.X && kArea.y < targetInf.X)))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsSomeoneAttacking()
    {
        foreach (var hero in _teamController.GetAliveMembers())
        {
            if (hero.IsAttacking && hero.CharType != CharType.Healer)
                return true;
        }
        return false;
    }
}
