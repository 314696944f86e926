/*
 * Adds the pet's attribute directly to flat critical chance and describes itself as a critical
 * chance increase with "value" set to that attribute.
 */
using UnityEngine;

public class PetSkillCritical : PetSkill
{
    #region Public Methods
    public override void AddBonusStats (StatSetModification statSet, float attribute)
    {
		statSet.criticalChanceFlat += attribute;
    }

    public override PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute)
    {
        return new PassiveSkillDescriptor(SkillType.CriticalChanceIncrease,
                                          new string[] {"value"}, new float[] {attribute});
    }
    #endregion
}
