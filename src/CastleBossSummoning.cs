/*
 * A summoning action step. Act faces the first remembered enemy, uses the summon skill, plays the
 * special animation, sets the refresh time, and halves armor for that time with a negative buff.
 * Think never selects this step.
 */
using UnityEngine;

public class CastleBossSummoning : ActionStep
{
	
	SummonSkill skill;

    public float refreshTime = 6;
	void Start () {
		skill = gameObject.GetComponent<SummonSkill>();
	}
	
	public override void Act ()
	{
		controller.LookToTarget(controller.radar.EnemiesMemory[0].X);
		skill.Use();
		SendMessage("Special", 1f);

        gameObject.GetComponent<RefreshComponent>().SetTimeToRefresh(refreshTime);
		gameObject.GetComponent<CharController>().AddBuffToMyself(new Buff(refreshTime, EffectType.Armor, -gameObject.GetComponent<CharController>().status.currentStats.armor / 2));
    }

	public override bool Think ()
	{
		return false;
	}
}
