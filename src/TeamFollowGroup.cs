/*
 * Advances the team toward the enemy while no non-healer member is attacking and the closest enemy
 * lies beyond the team attack range scaled by 0.9.
 */
using Midgard;

public class TeamFollowGroup : TeamActionStep
{
    public TeamFollowGroup(int priority, AITeamController team)
            : base(priority, team)
    { }

    public override void Act()
    {
        _teamController.Walk(_teamController.EnemyDirection);
    }

    public override bool Think()
    {
        var dir = _teamController.EnemyDirection;
        if (dir != 0 && !IsSomeoneAttacking())
        {
            var gArea = _teamController.GetTeamAttackRange(0.9f);
            var enemyInf = _teamController.GetClosestEnemy();
            // For dir>0 the enemy must be right of gArea.y, and for dir<0 left of gArea.x. For
            // example, with gArea (3,8) and dir 1, an enemy at 9 triggers the walk but one at 7
            // does not.
            return enemyInf != null && ((dir > 0 && gArea.y < enemyInf.X) || (dir < 0 && gArea.x > enemyInf.X));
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
