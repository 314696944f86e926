/*
 * Adds the same damage factor, the pet's attribute, for two elements, Neutral and Spirit. It
 * describes itself as a damage increase with that attribute as "value".
 */
using UnityEngine;

public class PetSkillDamage : PetSkill
{
    #region Public Methods
    public override void AddBonusStats (StatSetModification statSet, float attribute)
    {
		statSet.elementalDamageFactorSet.AddElementalDamageFactor(new DamageElementFactorPair(DamageElement.Neutral, attribute));
		statSet.elementalDamageFactorSet.AddElementalDamageFactor(new DamageElementFactorPair(DamageElement.Spirit, attribute));
    }

    public override PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute)
    {
        return new PassiveSkillDescriptor(SkillType.DamageIncrease,
                                          new string[] {"value"}, new float[] {attribute});
    }
    #endregion
}
