/*
 * A defensive buff that pairs a move speed bonus with extra armor, half the current armor by
 * default, both lasting buffTime. Use refuses while either buff is active, and Interrupt removes
 * them only when both are present.
 */
using UnityEngine;

public class CastleBossSpeedSkill : Skill
{

    public float buffTime = 10f;
    public float speedAdd = 2f;

    public float armorFraction = 0.5f;

	public override bool Use ()
	{
        if (!owner.HasBuff(EffectType.MoveSpeed) && !owner.HasBuff(EffectType.Armor))
		{
            owner.AddBuffToMyself(new Buff(buffTime, EffectType.MoveSpeed, speedAdd));
            owner.AddBuffToMyself(new Buff(buffTime, EffectType.Armor, owner.GetComponent<CharController>().status.currentStats.armor * armorFraction));
            return true;
        }
        return false;
	}

    public void Interrupt()
    {
        if (owner.HasBuff(EffectType.MoveSpeed) && owner.HasBuff(EffectType.Armor))
        {
            owner.RemoveBuff(EffectType.Armor);
            owner.RemoveBuff(EffectType.MoveSpeed);
        }
    }
}
