/*
 * When the base skill accepts, adds two buffs to this character: a life buff scaled from initial
 * max life, and a matching armor loss.
 */
using UnityEngine;

public class MountainBossRegenerationSkill : Skill {

    public float duration = 10;
    public float levelDurationPercentageIncrease = 1;
    public float regenRateLifePercentage = 2;
    public float refreshTime = 6;
    public float armorLoss = 1;
    public float tickTime = 2;
    public float tickTimeDecreasePercentage = 1;
    
    public override bool Use()
    {
        if (base.Use())
        {
            // With defaults, the life buff lasts 10×(1+1)=20, carries maxLife×2, and has a tick of
            // 2×(1-1)=0. The armor buff below uses the unscaled duration of 10.
            gameObject.GetComponent<CharController>().AddBuffToMyself(new Buff(duration * (1 + levelDurationPercentageIncrease), EffectType.Life, _owner.status.initialStats.maxLife * regenRateLifePercentage, tickTime * (1 - tickTimeDecreasePercentage)));
            gameObject.GetComponent<CharController>().AddBuffToMyself(new Buff(duration, EffectType.Armor, -armorLoss));
            return true;
        }
        return false;
    }

}
