/*
 * Step that always claims control and keeps its team standing still.
 */
using UnityEngine;

public class TeamHold : TeamActionStep
{
	public TeamHold(int priority, AITeamController team) : base(priority, team)
	{
		
	}

	public override void Act()
	{
		_teamController.Walk(0);
	}

	public override bool Think()
	{
		return true;
	}
}
