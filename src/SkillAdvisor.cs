using UnityEngine;

/// Delegate to store skill owner, only use it as reference.
public delegate bool SkillAdvisor(CharController owner,
                                  out int rating,
                                  out float suggestX,
                                  out int suggestFormation);
