/// <summary>
/// Harm or benefit classification; NotAssigned is 0, so unset fields default to it.
/// </summary>
public enum SkillEffectOnTarget {
	NotAssigned = 0,
	Harmful,
	Benefical
};
