/*
 * Changes no stats and only reports an XP increase whose "value" is the pet's attribute.
 */
using UnityEngine;

public class PetSkillXP : PetSkill
{
    #region Public Methods
    public override PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute)
    {
        return new PassiveSkillDescriptor(SkillType.XPIncrease,
                                          new string[] {"value"}, new float[] {attribute});
    }
    #endregion
}
