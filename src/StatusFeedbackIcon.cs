using UnityEngine;

/// <summary>
/// Pooled icon shown over a character while a status of its skill type lasts.
/// </summary>
public class StatusFeedbackIcon : MonoBehaviour
{
	public SkillType _type;
}
