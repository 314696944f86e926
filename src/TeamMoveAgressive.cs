/*
 * Walks toward the enemy whenever the closest enemy is past the edge of the team's full attack
 * range on the enemy side.
 */
using Midgard;

public class TeamMoveAgressive : TeamActionStep
{
    public TeamMoveAgressive(int priority, AITeamController team)
        : base(priority, team)
    { }

    public override void Act()
    {
        _teamController.Walk(_teamController.EnemyDirection);
    }

    public override bool Think()
    {
        var dir = _teamController.EnemyDirection;
        if (dir != 0)
        {
            var attackRange = _teamController.GetTeamAttackRange();
            var enemyInfo = _teamController.GetClosestEnemy();
            // Example: dir -1 and attackRange.x 4. An enemy at 2 returns true, one at 5 returns
            // false.
            return enemyInfo != null && ((dir > 0 && attackRange.y < enemyInfo.X) || (dir < 0 && attackRange.x > enemyInfo.X));
        }
        return false;
    }
}
