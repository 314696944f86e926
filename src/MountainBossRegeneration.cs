/*
 * AI step that heals the boss. It fires when the boss is idle, the skill is ready and
 * LifePercentageMax drops below 0.8, and sets the refresh timer before using the skill.
 */
using UnityEngine;

public class MountainBossRegeneration : ActionStep
{

	MountainBossRegenerationSkill skill;
	public float refreshTime = 6;

	// Use this for initialization
	void Start()
	{
		skill = gameObject.GetComponent<MountainBossRegenerationSkill>();
	}

	public override void Act()
	{
		gameObject.GetComponent<RefreshComponent>().SetTimeToRefresh(refreshTime);
		skill.Use();
	}

	public override bool Think()
	{
		return !controller.bossController.IsActing && skill.IsReady && controller.status.LifePercentageMax < 0.8f;
	}

}
