/*
 * Finds when the team's middle is within 1 unit of a scenario boundary while the enemy direction
 * points away from that boundary. In that case Act asks for a 2 second stop with StopCondition and
 * walks toward the enemy.
 */
using UnityEngine;

public class TeamHandleTrappedBehaviour : TeamActionStep
{
	private int _direction;
	private const float _limit = 1f;

	public TeamHandleTrappedBehaviour(int priority, AITeamController team) : base(priority, team) {}

	public override void Act()
	{
		_teamController.StopForSeconds(2f, new AITeamStopCondition(StopCondition));
		_teamController.Walk(_direction);
	}

	public override bool Think()
	{
		_direction = _teamController.EnemyDirection;
		// The first test rules out scenarios narrower than 1 unit. Then, e.g., a middle 0.5 from
		// the bound in x with direction 1 counts as cornered.
		bool cornered = Distance.X(_teamController.ScenarioBondaries.x, _teamController.ScenarioBondaries.y) > _limit && ((Distance.X(_teamController.ScenarioBondaries.x, _teamController.TeamMiddleX ()) < _limit && _direction > 0) || (Distance.X(_teamController.ScenarioBondaries.y, _teamController.TeamMiddleX ()) < _limit && _direction < 0));
		if (cornered)
		{
			foreach (Hero member in _teamController.GetAliveMembers())
			{
				// If any living member is more than 0.7 from its assigned position, the team does
				// not count as cornered.
				if (Distance.X (member.X, _teamController.GetMemberPosition(member).x) > 0.7f)
				{
					cornered = false;
					break;
				}
			}
		}
		return cornered;
	}

	private bool StopCondition(AITeamController team)
	{
		Hero ironMan = null;
		Hero thanos = null;
		if (_direction < 0)
		{
			ironMan = _teamController.GetLeftmostXChar() as Hero;
			thanos = _teamController.GetEnemyTeam().GetRightmostXChar() as Hero;
		}
		else if (_direction > 0)
		{
			ironMan = _teamController.GetRightmostXChar() as Hero;
			thanos = _teamController.GetEnemyTeam().GetLeftmostXChar () as Hero;
		}
		
		// Both edge characters must be found. A negative direction compares the range's x, a
		// positive one its y, and direction 0 always gives false.
		return (ironMan != null && thanos != null && ((_direction < 0 && _teamController.CheckAttackRange(ironMan.CharType,_limit).x > thanos.X) || (_direction > 0 && _teamController.CheckAttackRange(ironMan.CharType, _limit).y < thanos.X)));
	}
}
