using UnityEngine;

/// <summary>
/// All possible targets.
/// </summary>
public enum SkillTargetType
{
    /// <summary>
    /// Invalid is listed last, after the real target types.
    /// </summary>
    CharController,
    Gate,
    Invalid,
}
