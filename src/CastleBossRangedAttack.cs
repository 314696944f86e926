/*
 * Ranged attack action step. Think wants to act when the mind's target is closer on X than the
 * current attack distance. Act turns the boss toward the target and then uses the ranged skill if
 * the component exists.
 */
using UnityEngine;

public class CastleBossRangedAttack : ActionStep 
{
	public float refreshTime;

	public override void Act ()
	{
		controller.LookToMyTarget();

		if(controller.GetComponent<CastleBossRangedAttackSkill>() != null)
		{
			controller.GetComponent<CastleBossRangedAttackSkill>().Use();
		}
	}
	
	public override bool Think ()
	{
		return controller.mind.Target != null && Distance.X(controller.mind.Target, controller) < controller.CurrentStats.attackDistance;
	}
}
