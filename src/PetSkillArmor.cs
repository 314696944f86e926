/*
 * Adds the pet's attribute to a stat set's armor factor and describes itself as an armor increase
 * whose "value" is that attribute.
 */
using UnityEngine;

public class PetSkillArmor : PetSkill
{
    #region Public Methods
    public override void AddBonusStats (StatSetModification statSet, float attribute)
    {
        statSet.armorFactor += attribute;
    }

    public override PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute)
    {
        return new PassiveSkillDescriptor(SkillType.ArmorIncrease,
                                          new string[] {"value"}, new float[] {attribute});
    }
    #endregion
}
