/*
 * AI step for the spike attack. Think passes when the boss is idle, the spike skill is ready, and
 * any remembered enemy is closer than attackDistance on x. Act faces the target, sets the refresh
 * timer and uses the skill.
 */
using UnityEngine;

public class MountainBossMeleeAttackBehaviour : ActionStep
{

	public float refreshTime;
	private float lookDirection;
	public float attackDistance;

	public override void Act()
	{
		controller.LookToMyTarget();
		gameObject.GetComponent<RefreshComponent>().SetTimeToRefresh(refreshTime);
		gameObject.GetComponent<MountainBossSpikeSkill>().Use();
	}

	public override bool Think()
	{
		Radar enemies = controller.radar;
		if (!controller.bossController.IsActing && gameObject.GetComponent<MountainBossSpikeSkill>().IsReady && enemies.HasEnemies)
		{
			foreach (CharController enemy in enemies.EnemiesMemory)
			{
				if (Distance.X(enemy, controller) < attackDistance)
				{
					return true;
				}
			}
		}
		return false;
	}
}
