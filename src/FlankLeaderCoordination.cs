/*
 * Leader step that, at most once per ten seconds, gives every coordinated team a flank role
 * against the enemy, alternating left and right. The orders are a side effect of Think, which
 * always returns false, so Act does nothing.
 */
using UnityEngine;

public class FlankLeaderCoordination : TeamActionStep
{
	private const float flankingCooldown = 10f;
	private float _counter;

	System.Collections.Generic.Dictionary<AITeamController, FlankOpponentTeam> _coordinatedTeams;

	public FlankLeaderCoordination(int priority, AITeamController team, System.Collections.Generic.Dictionary<AITeamController, FlankOpponentTeam> teamsToCoordinate) : base(priority, team)
	{
		_coordinatedTeams = teamsToCoordinate;
		_counter = 0;
	}

	public override bool Think()
	{
		// Orders go out only when an enemy team exists, the cooldown has passed, the teams are not
		// already on both sides, and the measured recent tempo is below 3.
		if (_teamController.GetEnemyTeam () != null && _counter < Time.time && !VerifyTeamFlanked () && _teamController.AIPlanner._pacingHelper.MeasureLastNSecondsOfTempo (2, 3, 1, 0) < 3) // Max 1 flank ordering per 10 seconds
		{
			// _counter holds the earliest time of the next order, e.g. an order at time 42 blocks
			// new orders until 52.
			_counter = Time.time + FlankLeaderCoordination.flankingCooldown;
			StartFlank ();
		}
		return false;
	}
	public override void Act(){}

	private void StartFlank ()
	{
		// The first side is random and each later team gets the opposite side, so three teams get
		// Left, Right, Left or Right, Left, Right.
		bool findLeft = (Random.Range(0, 2) == 0) ? false : true;
		foreach (AITeamController key in _coordinatedTeams.Keys)
		{
			FlankOpponentTeam flankBehaviour = null;
			if (_coordinatedTeams.TryGetValue(key, out flankBehaviour))
			{
				flankBehaviour.flankParams.ReceiveOrders((findLeft) ? FlankOpponentTeam.FlankParams.FlankRole.Left : FlankOpponentTeam.FlankParams.FlankRole.Right, _teamController.GetEnemyTeam());
				findLeft = !findLeft;
			}
		}
	}

	private bool VerifyTeamFlanked ()
	{
		bool hasLeft = false;
		bool hasRight = false;
		// Fewer than two teams counts as already flanked, so no orders are issued.
		if (_coordinatedTeams.Count < 2) return true;
		foreach (AITeamController team in _coordinatedTeams.Keys)
		{
			// An EnemyDirection of zero sets neither side.
			if (team.EnemyDirection < 0)
				hasLeft = true;
			else if (team.EnemyDirection > 0)
				hasRight = true;
		}
		return (hasLeft && hasRight);
	}
}
