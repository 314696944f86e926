using UnityEngine;

/// <summary>
/// Base for pet bonuses. Each hook does nothing by default, so subclasses override only the ones
/// they need.
/// </summary>
public abstract class PetSkill : MonoBehaviour
{
    #region Public Methods
    /// <summary>
    /// Apply the acting properties on the entire team (Ex: NPs gain experience)
    /// </summary>
	public virtual void ModifyTeam(TeamController team, float attribute) {}
    /// <summary>
    /// Apply the bonus to character stat sets (Ex: Applying bonus to HP, ATK, etc)
    /// </summary>
	public virtual void AddBonusStats(StatSetModification statSet, float attribute) {}
    /// <summary>
    /// Returns a passive skill descriptor only if the skill is visible while the character is a pet
    /// </summary>
    /// <returns>null if there is no descriptor associated with the skill.</returns>
    public virtual PassiveSkillDescriptor GetPassiveSkillDescriptor(float attribute) {return null;}
    #endregion
}
