/*
 * Adds a damage factor for the element set in _petElement, using the pet's attribute. It reports a
 * magical damage increase with that attribute as "value".
 */
using UnityEngine;

public class PetSkillMagicalDamage : PetSkill
{
	public DamageElement _petElement;

    public override void AddBonusStats (StatSetModification statSet, float attribute)
    {
		statSet.elementalDamageFactorSet.AddElementalDamageFactor(new DamageElementFactorPair(this._petElement, attribute));
    }

    public override PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute)
    {
        return new PassiveSkillDescriptor(SkillType.MagicalDamageIncrease,
                                          new string[] {"value"}, new float[] {attribute});
    }
}
