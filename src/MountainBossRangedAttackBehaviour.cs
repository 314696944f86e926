/*
 * AI step for the minecar throw. Think accepts the first remembered enemy whose x distance lies
 * strictly between minAttackDistance and attackDistance, and stores the side it is on. Act turns
 * to that side and uses the flying-car skill.
 */
using UnityEngine;

public class MountainBossRangedAttackBehaviour : ActionStep
{

	public float refreshTime;
	private float lookDirection;
	public float attackDistance;
	public float minAttackDistance;

	public override void Act()
	{
		controller.LookToTarget(lookDirection);
		gameObject.GetComponent<RefreshComponent>().SetTimeToRefresh(refreshTime);
        gameObject.GetComponent<MountainBossFlyingCarSkill>().Use();
	}

	public override bool Think()
	{
		Radar enemies = controller.radar;
		if (!controller.bossController.IsActing  && gameObject.GetComponent<MountainBossFlyingCarSkill>().IsReady && enemies.HasEnemies)
		{

			foreach (CharController enemy in enemies.EnemiesMemory)
			{
				if (Distance.X(enemy, controller) < attackDistance && Distance.X(enemy, controller) > minAttackDistance)
				{
					// An enemy at exactly the boss's x counts as being on the right.
					if (enemy.X < controller.X)
					{
						lookDirection = -1;
					}
					else
					{
						lookDirection = 1;
					}
					return true;
				}
			}
		}
		return false;
	}
}
