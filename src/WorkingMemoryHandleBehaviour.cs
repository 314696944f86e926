/*
 * Think always returns false and Act is empty. The private helpers check whether any living member
 * is inside the radius of a remembered damage area and walk the team away from that area's center
 * x.
 */
using UnityEngine;

public class WorkingMemoryHandleBehaviour : TeamActionStep
{
	private AreaAvoidParams areaAvoidParams;

	public WorkingMemoryHandleBehaviour(int prior, AITeamController team) : base(prior, team)
	{}

	public override void Act(){}
	public override bool Think()
	{
		return false;
	}

	private bool HandleFireFieldThink()
	{
		DamageAreaMemoryEntry dArea = _teamController.Memory.GetMemory<DamageAreaMemoryEntry>();
		if (dArea != null)
		{
			areaAvoidParams = new AreaAvoidParams(dArea);
			areaAvoidParams.X = dArea.DamageAreaInfo.transform.position.x;

			foreach (Hero member in _teamController.GetAliveMembers())
			{
				// A member counts when it is less than the radius from the center on either side,
				// e.g. center 5, radius 2, member 6.5. A member exactly at the center matches
				// neither branch.
				if (member.X > areaAvoidParams.X && (member.X - dArea.DamageAreaInfo.radius) < areaAvoidParams.X)
				{
					return true;
				}
				else if (member.X < areaAvoidParams.X && (member.X + dArea.DamageAreaInfo.radius) > areaAvoidParams.X)
				{
					return true;
				}
			}
		}
		return false;
	}

	private void HandleFireFieldAct()
	{
		// Walks away from the center, so HandleFireFieldThink must have set areaAvoidParams first.
		_teamController.Walk((int)Mathf.Sign(_teamController.X - areaAvoidParams.X)); // avoidance logic here
	}

	private class AreaAvoidParams
	{
		public DamageAreaMemoryEntry area;
		public float X;
		
		public AreaAvoidParams(DamageAreaMemoryEntry dmgArea)
		{
			area = dmgArea;
		}
	}
}
