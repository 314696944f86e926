/*
 * A self-heal skill. Use adds a Life buff to the boss and plays the special animation, and Update
 * then checks the buff every frame. Regeneration ends as soon as life falls below the last value
 * seen or the buff expires; the buff is removed if it is still present.
 */
using UnityEngine;

public class CastleBossRegenerationSkill : Skill {
    
    public float percentLifeToBeginRegenerate = 0.25f;
    public float duration = 10f;
    public float levelDurationPercentageIncrease = 1f;
    public float regenRateLifePercentage = 2f;
  
    public float tickTime = 2f;
    public float tickTimeDecreasePercentage = 1f;
	
	bool isRegenarating = false;
	
	float lastLifeValue;
	
	public override bool Use ()
	{
		if (base.Use())
		{
             IsUsingSkill = true;
			isRegenarating = true;
			// With the defaults, the duration is 10 * (1 + 1) = 20 and the tick time is 2 * (1 -
			// 1) = 0; the heal amount is scaled from the initial max life.
			gameObject.GetComponent<CharController>().AddBuffToMyself(
                new Buff(duration * (1 + this.levelDurationPercentageIncrease), EffectType.Life, this._owner.status.initialStats.maxLife * regenRateLifePercentage,
			         tickTime * (1 - tickTimeDecreasePercentage)));
			lastLifeValue = owner.status.currentLife;
			owner.animationController.Special(1);
			

			return true;
		}
		return false;
	}
	
	public override void Update ()
	{
		base.Update ();
		if (isRegenarating)
		{
			bool regenBuffState = owner.HasBuff(EffectType.Life);
			if (lastLifeValue > owner.status.currentLife || !regenBuffState) 
			{
				isRegenarating = false;
				IsUsingSkill = false;

				if (regenBuffState)
					owner.RemoveBuff(EffectType.Life);
			}else
			{
				lastLifeValue = owner.status.currentLife;
			}
		}
	}
}
