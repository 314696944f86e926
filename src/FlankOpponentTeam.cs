/*
 * Walks a team to one side of a target team once ReceiveOrders gives it a flank role. FlankParams
 * holds the role, target, order time and an achieved flag. Think keeps the step active while the
 * team still has to walk toward its goal x, and Act walks toward that goal. When the team is
 * already past the goal on the far side of its role, Reset sets the role to None and the step
 * stops.
 */
using UnityEngine;

public class FlankOpponentTeam : TeamActionStep
{
	[System.Serializable]
	public class FlankParams
	{
		public enum FlankRole
		{
			None,
			Right,
			Left
		}
		private const float teamOffset = 1.5f;
		private FlankRole flankRole;
		public TeamController flankTarget;
		private float timeReceivedOrders;
		public bool positionAchieved;

		public FlankRole Role
		{
			get {return flankRole;}
		}

		public TeamController Target
		{
			get {return flankTarget;}
		}

		public FlankParams()
		{
			flankRole = FlankRole.None;
		}

		/// <summary>
		/// Offsets the target's center by 1.5 on the role's side, e.g. center 10 gives 11.5 for
		/// Right and 8.5 for Left; with no target it returns 0.
		/// </summary>
		public float GetCorrectedTeamX()
		{
			if (Target != null)
			{
				switch (flankRole)
				{
					case FlankRole.None:
						return Target.CenterX;
					case FlankRole.Right:
						return Target.CenterX + teamOffset;
					case FlankRole.Left:
						return Target.CenterX - teamOffset;
				}
			}
			return 0;
		}
		public float CurrentOrderTimeSpan
		{
			get {return Time.time - timeReceivedOrders;}
		}
		public void ReceiveOrders(FlankRole orders, TeamController target)
		{
			flankRole = orders;
			timeReceivedOrders = Time.time;
			flankTarget = target;
			positionAchieved = false;
		}
		/// <summary>
		/// Setting positionAchieved keeps PositioningThink inactive until ReceiveOrders clears it
		/// again.
		/// </summary>
		public void Reset()
		{
			flankRole = FlankRole.None;
			positionAchieved = true;
		}
	}

	public FlankParams flankParams;
	public FlankOpponentTeam(int priority, AITeamController team) : base(priority, team)
	{
		flankParams = new FlankParams();
	}

	public override bool Think()
	{
		if (flankParams.Role == FlankParams.FlankRole.None) return false;
		if (flankParams.Target == null)
		{
			// If the orders came without a target, the current enemy team is used instead.
			flankParams.flankTarget = _teamController.GetEnemyTeam();
		}
		return PositioningThink();
	}
	public override void Act()
	{
		_teamController.Walk((int)Mathf.Sign(flankParams.GetCorrectedTeamX() - _teamController.X));
	}

	private bool PositioningThink()
	{
		if (flankParams.Target != null && !flankParams.positionAchieved)
		{
			// If the goal lies right of the team, a Left role is already past its goal and is
			// reset, while a Right role keeps walking right.
			if (flankParams.GetCorrectedTeamX() > _teamController.X)
			{
				if (flankParams.Role == FlankParams.FlankRole.Left)
				{
					flankParams.Reset();
					return false;
				}
				else if (flankParams.Role == FlankParams.FlankRole.Right)
				{
					return true;
				}
			}
			else
			{
				// The mirror case: the goal is at or left of the team, so Left keeps walking and
				// Right is reset.
				if (flankParams.Role == FlankParams.FlankRole.Left)
				{
					return true;
				}
				else if (flankParams.Role == FlankParams.FlankRole.Right)
				{
					flankParams.Reset();
					return false;
				}
			}
		}
		return false;
	}
}
