/*
 * AI step that summons helpers only while none from SummonSkill remain, enemies are visible, and
 * the nearest one on x is beyond summonRadius. The boss must also be idle and the skill ready.
 */
using UnityEngine;

public class MountainBossSummonSkillBehaviour : ActionStep
{

    SummonSkill skill;
    public float refreshTime = 4;
    public float summonRadius = 1;

    // Use this for initialization
    void Start()
    {
        skill = gameObject.GetComponent<SummonSkill>();
    }

    public override void Act()
    {
         gameObject.GetComponent<RefreshComponent>().SetTimeToRefresh(refreshTime);
            skill.Use();
    }

    public override bool Think()
    {
        if (controller.radar.EnemiesCount > 0 && gameObject.GetComponent<SummonSkill>().currentSummons.Count == 0)
        {
            // min starts at 100, so enemies all 100 or more away on x still leave min at 100,
            // which passes the summonRadius check.
            float min = 100;
            foreach(CharController enemy in controller.radar.EnemiesMemory)
            {
                if(Distance.X(enemy, controller) < min)
                {
                    min = Distance.X(enemy, controller);
                }
            }
            if(min > summonRadius)
            return !controller.bossController.IsActing && skill.IsReady;
        }
        return false;
    }

}
