using UnityEngine;

/// <summary>
/// Tutorial stand-in for the healer's skill: wherever the player aims it, it turns the one enemy
/// set up front to the player's side for the replaced skill's duration.
/// </summary>
public class TutorialMindControlSkill : PlayerSkill
{
	private CharController _target;

	/// <summary>
	/// Adds the skill to the hero as its primary skill, taking over the timings of the skill it
	/// replaces.
	/// </summary>
	public static void AddMyselfToCharacterWithTarget(Hero hero, CharController target)
	{
		TutorialMindControlSkill skill = hero.gameObject.AddComponent<TutorialMindControlSkill>();
		skill._target = target;
		skill._owner = hero;
		SkillController skillController = hero.motionController.HeroSkillController;
		if (skillController.skills.Count > 0)
		{
			Skill replaced = skillController.skills[0];
			skill.cooldown = replaced.cooldown;
			skill.cooldownDecrementPerLevel = replaced.cooldownDecrementPerLevel;
			skill.Duration = replaced.Duration;
			skill.DurationPerLevel = replaced.DurationPerLevel;
			skill._sfx = replaced._sfx;
		}
		skillController.skills.Insert(0, skill);
	}

	public override bool Use(Vector3 targetPos, Targetable target)
	{
		if (_target == null || _target.IsDead() || !base.Use())
		{
			return false;
		}
		VisualEffectsUtil.CreateVFXOnTarget(PrefabBank.Instance.particles.healerMindControlWeapon, owner, VisualEffectsAlignment.Weapon, 1f);
		_target.AddBuffToMyself(new Buff(DurationTotal, EffectType.MindControl));
		return true;
	}
}
