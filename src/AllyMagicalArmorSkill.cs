/*
 * Registered for the PreHealDone stage, this passive skill runs when its owner heals someone:
 * after a proc roll it gives the healed target a timed buff of the configured effect, and if
 * isGroupEffect is set, the same buff goes to every friend in that target's radar memory.
 * CreateUsingSchema loads duration and values. The damage overload of ResolveSkill never triggers
 * it.
 */
using UnityEngine;

public class AllyMagicalArmorSkill : PassiveSkill {

    public CharController target;

    public EffectType effect;
    public float effectBaseValue;
    public float effectLevelProgression;

	public int level;
    public bool isGroupEffect;
	public SkillType skillReference;

	public AllyMagicalArmorSkill(){}

	public override PassiveSkillUpdatePolitics UpdatePolitics {
		get { return PassiveSkillUpdatePolitics.PreHealDone; }
	}

	public override void Awake() {
		base.Awake ();
		skillType = SkillType.Stats;

		// Configura o pool de particulas
		if(owner.IsInBattle && skillReference != SkillType.Invalid && !owner.IsPacifist)
		    ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillReference).gameObject, 10);
	}

    /// <summary>
    /// The value grows linearly from level 1; for example, base 10, progression 2 and level 3 give
    /// 10 + 2 * 2 = 14.
    /// </summary>
    private float EffectFinalValue {
        get { return effectBaseValue + effectLevelProgression * (level - 1); }
    }

    private void BuffChar(CharController charController) {
        // The scale factor comes from the target field, so friends buffed through
        // BuffTargetFriends get the same scale as the main target.
        charController.AddBuffToMyself(new Buff(DurationTotal, effect, EffectFinalValue * Buff.GetKeyValueFromEffect(effect, target), 0));

		// Cria a imagem de efeito de buff.
		if(skillReference != SkillType.Invalid)
        	charController.StatusFeedbackController.Add(skillReference, DurationTotal);
    }

    private void BuffTargetFriends(CharController target) {
        if (target != null && target.radar != null && target.radar.FriendsCount > 0) {
			foreach(var friend in target.radar.FriendsMemory){
                BuffChar(friend);
            }
        }
    }

    public override bool Use() {
        // Short-circuit order means base.Use runs only after the proc succeeds and target is
        // non-null.
        if (proc.Get(procChance) && target != null && base.Use() == true) {

            BuffChar(target);

            // Se for efeito de grupo, distribuir para as outras unidades.
            if (isGroupEffect)
                BuffTargetFriends(target);

            return true;
        }

        return false;
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage) {
		return false;
    }

    public override bool ResolveSkill(CharController target, ref HealInfos heal) {
        this.target = target;
        return Use();
    }
		
    /// <summary>
    /// A schema of another type leaves every field unchanged; level is never set here.
    /// </summary>
    public override void CreateUsingSchema(object schema) {
        PSSchemaAllyMagicalArmorSkill casted = schema as PSSchemaAllyMagicalArmorSkill;
        if (casted != null) {
			Duration = casted.duration;
			effectBaseValue = casted.resistbase;
			effectLevelProgression = casted.levelprogression;
		}		
	}	
}

[System.Serializable]
public class PSSchemaAllyMagicalArmorSkill {
    public float resistbase;
    public float levelprogression;
	public float duration;
}
