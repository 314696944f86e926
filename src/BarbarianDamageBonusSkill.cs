/*
 * At the pre-damage-done stage, whenever base Use succeeds, this skill scales the damage
 * multiplier by 1 + DamageMultiplier, but only against BarbarianHero targets, and it returns true
 * either way.
 */
using UnityEngine;

public class BarbarianDamageBonusSkill : PassiveSkill {
	
	public BarbarianDamageBonusSkill() {}
		
	public override PassiveSkillUpdatePolitics UpdatePolitics {
		get { return PassiveSkillUpdatePolitics.PreDamageDone; }
	}
	
	public override void Start() {
		skillType = SkillType.BlockAttack;
	}
	
	public override bool ResolveSkill(CharController target, ref DamageInfos damage) {
		if(base.Use()) {
			// Apenas permitimos o bonus em personagens do tipo Barbaro.
			if(target is BarbarianHero) {
				damage.finalDamageMultiplier *= (1 + DamageMultiplier);
			}

			return true;
		}
		
		return false;
	}
}
