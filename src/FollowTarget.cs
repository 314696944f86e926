/*
 * Walks a character toward its target while the target lies inside followDistance but still beyond
 * a fraction of attack distance, and stops claiming control once the target is close enough to
 * attack.
 */
using UnityEngine;

public class FollowTarget : ActionStep
{
	public float followDistance;
	public float attackDistanceMultiplier = 0.95f;

	public FollowTarget()
	{
	}

	void Start()
	{
		if (controller == null)
			controller = gameObject.GetComponent<CharController>();

		// Whenever Start runs, this replaces followDistance with the vision stat.
		followDistance = controller.CurrentStats.vision;

		attackDistanceMultiplier = Mathf.Clamp(attackDistanceMultiplier, 0.05f, 0.95f);
	}

	public ActionStep Create(int priority, CharController controller, float followDistance)
	{
		this.followDistance = followDistance;
		return base.Create(priority, controller);
	}

	public override void Act()
	{
		float direction = Mathf.Sign(controller.mind.Target.X - controller.X);
		controller.Walk(direction, false, false);
	}

	public override bool Think()
	{
		Targetable target = controller.mind.GetValidTarget();
		if (target != null)
		{
			if (controller.CanMoveTo(target))
			{
				float distance = Distance.FatX(target, controller);
				// With attackDistance 2 and multiplier 0.95, following stops once the target is
				// 1.9 or closer.
				if (distance < followDistance && distance > (controller.status.currentStats.attackDistance * attackDistanceMultiplier))
				{
					float direction = Mathf.Sign (target.X - controller.X);

					if (CanMoveTowards(direction))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

}
