using UnityEngine;

/// <summary>
/// When triggered on a heal, this gives the target a DamageReflectionSkill component or extends the
/// one it already has.
/// </summary>
public class AllyReflectDamageSkill : PassiveSkill {

	public float damagePercentage;

	public AllyReflectDamageSkill() {}

	public override PassiveSkillUpdatePolitics UpdatePolitics {
		get { return PassiveSkillUpdatePolitics.PreHealDone; }
	}
	
	public override void Start() {
		skillType = SkillType.AllyReflectDamage;
	}
	
	public override void CreateUsingSchema(object schema) {
		PSSchemaAllyReflectDamageSkill casted = schema as PSSchemaAllyReflectDamageSkill;
		// There is no null check, so a missing or mistyped schema throws here.
		Duration = casted.duration;
		damagePercentage = casted.damagepercentage;
	}
		
	public override bool Use() {
		return base.Use() && proc.Get(procChance);
    }

    public override bool ResolveSkill(CharController target, ref HealInfos healInfos) {
		// Se ele eh um usavel
		if(Use ()) {
			// Pega o componente do jogador.
			DamageReflectionSkill damageReflection = target.gameObject.GetComponent<DamageReflectionSkill>();

			// Se o jogador ja ganhou o componente e se a sua duracao ainda nao terminou, apenas renova o tempo de duracao.
			if(damageReflection != null && damageReflection.lifeSpan > 0f) {
				// Lifetimes stack: 3 seconds left plus a duration of 5 gives 8.
				damageReflection.lifeSpan += Duration;
			}
			else if(damageReflection == null){
				// Caso ele nao tenha o componente, instancia o novo componente com os dados da skill.
				damageReflection = target.gameObject.AddComponent<DamageReflectionSkill>();
				damageReflection.lifeSpan = Duration;
				damageReflection.cooldown = 0f;
				// The added component always procs and has no cooldown, because this skill's own
				// roll has already decided.
				damageReflection.procChance = 1f;
				damageReflection.reflectionPercentage = damagePercentage;
			}

			return true;
		}
		
		return false;
	}
}

[System.Serializable]
public class PSSchemaAllyReflectDamageSkill {
	public float damagepercentage;
	public float duration;
}
