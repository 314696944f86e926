/*
 * Makes the boss back off from a target that comes too close. Think picks a retreat point the
 * first time the target is nearer than minAvoidDistance, and Act moves toward that point while the
 * boss is not acting. Reaching within 0.2 units of the point clears hasTarget, which lets Think
 * pick a new point.
 */
using UnityEngine;

public class CastleBossAvoidTargets : ActionStep
{
	public float minAvoidDistance;
	public float maxAvoidDistance;

	private float targetPositionX;
	private bool hasTarget;

	public ActionStep Create(int priority, CharController controller, float minAvoidDistance, float maxAvoidDistance)
	{
		this.minAvoidDistance = minAvoidDistance;
		this.maxAvoidDistance = maxAvoidDistance;
		return base.Create(priority, controller);
	}

	public override void Act()
	{
		if(!controller.IsActing)
		{
			// The direction is the sign of boss X minus the retreat point, passed to WalkBack.
			float sign = Mathf.Sign(controller.X - targetPositionX);
			controller.WalkBack(sign);

			if(hasTarget && Distance.X(targetPositionX, controller.X) < 0.2f)
			{
				hasTarget = false;
			}
		}
	}

	public override bool Think()
	{
		Targetable target = controller.mind.GetValidTarget();

		if(target != null && !hasTarget && Distance.FatX(target,controller) < minAvoidDistance)
		{
			hasTarget = true;
			// The sign comes from mind.Target, not from target. Example: target at 5, boss at 3,
			// maxAvoidDistance 4 gives sign(3-5) = -1, so the point is 5 - 4 = 1.
			targetPositionX = target.X + maxAvoidDistance * Mathf.Sign(controller.X - controller.mind.Target.X);
		}

		// The step stays active only while a retreat point is held.
		return (target != null) && controller.CanMoveTo(controller.X) && hasTarget;
	}
}
