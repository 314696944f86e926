/*
 * At the pre-damage-taken stage, this skill cuts incoming damage by a flat amount plus a per-level
 * amount with a random spread. Its three values come from a schema.
 */
using UnityEngine;
using System;

public class BlockPassiveSkill : PassiveSkill {
	public float blockDamage;
	public float levelProgression;
	public float levelProgressionVariation;
	
	public BlockPassiveSkill() {}

	public override PassiveSkillUpdatePolitics UpdatePolitics {
		get { return PassiveSkillUpdatePolitics.PreDamageTaken; }
	}
	
	public override void Start() {
		skillType = SkillType.BlockAttack;
	}
	
	public override bool Use() {
		return base.Use();
	}
	
	public override bool ResolveSkill(CharController target, ref DamageInfos damage) {
		if(Use()) {
			var progressionVariation_percentage = UnityEngine.Random.Range(-levelProgressionVariation, levelProgressionVariation);
			// The spread is drawn as a fraction; for example, blockDamage 5, levelProgression 2,
			// variation 0.1 and level 10 give 5 + 2 * (1 ± 0.1) * 10, a reduction between 23 and
			// 27.
			damage.finalDamageBonus -= blockDamage + levelProgression * (1f + progressionVariation_percentage) * owner.status.level;
			return true;
		}
		
		return false;
	}
	
	public override void CreateUsingSchema(object schema) {
		// With no schema, the fields keep their current values.
		if(schema == null) {
			Debug.LogWarning("Block missing from table.");
			return;
		}
		
		PSSchemaBlockPassiveSkill casted = schema as PSSchemaBlockPassiveSkill;
		blockDamage = casted.blockdamage;
		levelProgression = casted.levelprogression;
		levelProgressionVariation = casted.blockprogressionvariation;
	}
}

[Serializable]
public class PSSchemaBlockPassiveSkill {
	public float blockdamage;
	public float levelprogression;
	public float blockprogressionvariation;
}
