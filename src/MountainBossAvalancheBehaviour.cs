/*
 * AI step that allows the avalanche when the skill is ready, the radar sees enemies and the boss
 * is idle. Act then sets the refresh timer, faces the target and uses the skill.
 */
using UnityEngine;

public class MountainBossAvalancheBehaviour : ActionStep
{

    MountainBossAvalancheSkill skill;
    public float refreshTime = 8;

    // Use this for initialization
    void Start()
    {
        skill = gameObject.GetComponent<MountainBossAvalancheSkill>();
    }

    public override void Act()
    {
        gameObject.GetComponent<RefreshComponent>().SetTimeToRefresh(refreshTime);
        controller.LookToMyTarget();
        skill.Use();
    }

    public override bool Think()
    {
        return skill.IsReady && controller.radar.HasEnemies && !controller.bossController.IsActing;
    }

}
