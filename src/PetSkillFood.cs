/*
 * Returns no descriptor, so nothing is shown for it while the character is a pet.
 */
using UnityEngine;

public class PetSkillFood : PetSkill
{
    public override PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute)
    {
        return null;
    }
}
