/*
 * Raises a stat set's max life factor by the pet's attribute and reports an HP increase whose
 * "value" is that attribute.
 */
using UnityEngine;

public class PetSkillHP : PetSkill
{
    #region Public Methods
    public override void AddBonusStats (StatSetModification statSet, float attribute)
    {
        statSet.maxLifeFactor += attribute;
    }

    public override PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute)
    {
        return new PassiveSkillDescriptor(SkillType.HPIncrease,
                                          new string[] {"value"}, new float[] {attribute});
    }
    #endregion
}
