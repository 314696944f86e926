/*
 * Attaches passive skill components to a CharController, either from inspector flags at runtime or
 * through a static call. Update polls the apply and applyAddAll flags and routes each add through
 * CreateByEnum. CreateByEnum maps passiveSkillType to a component, configures it from the matching
 * row of the passives table, then sets procChance and calls Init. After adding, Update calls
 * target.UpdatePassiveSkills once and clears the flag, so the action runs a single time.
 * AddPassiveSkillBySkillType uses the same mapping for fewer types and reads its rows from
 * TBTable.Info.Crafting.Params.
 */
using UnityEngine;

public class PassiveSkillCreator : MonoBehaviour {

    /// <summary>
    /// Character whose GameObject receives the added components.
    /// </summary>
    public CharController target;
    /// <summary>
    /// Source of schema rows for the inspector path; the static method does not read it.
    /// </summary>
    public SchemaTBTablePassiveSkills passives;
    public SkillType passiveSkillType;
    /// <summary>
    /// Set true to add one skill of passiveSkillType; Update clears it in the same frame.
    /// </summary>
    public bool apply = false;
    /// <summary>
    /// Set true to try every SkillType value from 0 to 63 in a single frame.
    /// </summary>
    public bool applyAddAll = false;
    /// <summary>
    /// Copied onto each skill that is configured through the shared procChance/Init step; it
    /// defaults to 1.
    /// </summary>
    public float procChance = 1f;
    
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        // UpdatePassiveSkills is called only after the component has been added and set up.
        if (apply)
        {
            CreateByEnum();
            target.UpdatePassiveSkills();
            apply = false;
        }

        if (applyAddAll)
        {
            // Each integer from 0 to 63 is cast to SkillType; any value with no case reaches
            // default and logs a warning. The loop overwrites the passiveSkillType field, which is
            // left at (SkillType)63 afterwards.
            for (int i=0; i < 64; i++)
            {
                passiveSkillType = (SkillType)i;
                CreateByEnum();
            }
            // Called once after all the adds rather than once per skill.
            target.UpdatePassiveSkills();
            applyAddAll = false;
        }
    }

    void CreateByEnum()
    {
        // Stays null for branches that add a component without going through it, which skips the
        // procChance and Init step at the end.
        PassiveSkill passive = null;
        switch (passiveSkillType)
        {
            case SkillType.DamageOverTime:
                passive = target.gameObject.AddComponent<DamageOverTimeSkill>();
                passive.CreateUsingSchema(passives.DamageOverTime);
                break;

            case SkillType.DrainLife:
                passive = target.gameObject.AddComponent<DrainLifeSkill>();
                passive.CreateUsingSchema(passives.DrainLife);
                break;

            case SkillType.Enrage:
                passive = target.gameObject.AddComponent<EnrageSkill>();
                passive.CreateUsingSchema(passives.Enrage);
                break;

            case SkillType.KnockBack:
                // This branch configures the skill through its own local, so passive stays null
                // and KnockBackSkill gets neither procChance nor Init here.
                KnockBackSkill knockBackPassive = target.gameObject.AddComponent<KnockBackSkill>();
                knockBackPassive.CreateUsingSchema(passives.KnockBack);
                break;

            case SkillType.ReflectDamage:
                passive = target.gameObject.AddComponent<DamageReflectionSkill>();
                passive.CreateUsingSchema(passives.ReflectDamage);
                break;

            case SkillType.Slow:
                passive = target.gameObject.AddComponent<SlowSkill>();
                passive.CreateUsingSchema(passives.Slow);
                break;

            case SkillType.Stun:
                passive = target.gameObject.AddComponent<StunSkill>();
                passive.CreateUsingSchema(passives.Stun);
                break;

            case SkillType.Silence:
                passive = target.gameObject.AddComponent<SilenceSkill>();
                passive.CreateUsingSchema(passives.Silence);
                break;

            case SkillType.ExplodeOnKill:
                passive = target.gameObject.AddComponent<ExplodeOnKillSkill>();
                passive.CreateUsingSchema(passives.ExplodeOnKill);
                break;

            case SkillType.Fear:
                passive = target.gameObject.AddComponent<FearSkill>();
                passive.CreateUsingSchema(passives.Fear);
                break;

            case SkillType.ArmorReduction:
                // The stat types from here through SpellImmunity all add a StatEffectSkill and
                // differ only in the schema row; AddComponent adds a new instance each time, so
                // several can sit on one object.
                passive = target.gameObject.AddComponent<StatEffectSkill>();
                passive.CreateUsingSchema(passives.ArmorReduction);
                break;

            case SkillType.DamageReduction:
                passive = target.gameObject.AddComponent<StatEffectSkill>();
                passive.CreateUsingSchema(passives.DamageReduction);
                break;

            case SkillType.AllyAttackSpeedIncrease:
                passive = target.gameObject.AddComponent<StatEffectSkill>();
                passive.CreateUsingSchema(passives.AllyAttackSpeedIncrease);
                break;

            case SkillType.AllyDamageIncrease:
                passive = target.gameObject.AddComponent<StatEffectSkill>();
                passive.CreateUsingSchema(passives.AllyDamageIncrease);
                break;

			case SkillType.AllyArmorIncrease:
				passive = target.gameObject.AddComponent<StatEffectSkill>();
				passive.CreateUsingSchema(passives.AllyArmorIncrease);
				break;


			case SkillType.AllyMagicalArmorIncrease:
				passive = target.gameObject.AddComponent<StatEffectSkill>();
				passive.CreateUsingSchema(passives.AllyMagicalArmorIncrease);
				break;

			case SkillType.AllySpellDamageReduction:
				passive = target.gameObject.AddComponent<StatEffectSkill>();
				passive.CreateUsingSchema(passives.AllySpellDamageReduction);
				break;

			case SkillType.SpellImmunity:
				passive = target.gameObject.AddComponent<StatEffectSkill>();
				passive.CreateUsingSchema(passives.SpellImmunity);
				break;

            case SkillType.GroupHealing:
                // Added with no schema row and no procChance or Init call from this method; the
                // same holds for RemoveDebuff, BarbarianDamageBonus and GateDamageBonus.
                target.gameObject.AddComponent<GroupHealSkill>();
                break;

            case SkillType.RemoveDebuff:
                target.gameObject.AddComponent<RemoveDebuffSkill>();
                break;

            // Block and BlockAttack both produce a BlockPassiveSkill configured from the
            // BlockAttack row.
            case SkillType.Block:
            case SkillType.BlockAttack:
                passive = target.gameObject.AddComponent<BlockPassiveSkill>();
                passive.CreateUsingSchema(passives.BlockAttack);
                break;

            case SkillType.AllyReflectDamage:
                passive = target.gameObject.AddComponent<AllyReflectDamageSkill>();
                passive.CreateUsingSchema(passives.AllyReflectDamage);
                break;

            case SkillType.BarbarianDamageBonus:
                target.gameObject.AddComponent<BarbarianDamageBonusSkill>();
                break;

            case SkillType.GateDamageBonus:
                target.gameObject.AddComponent<GateDamageBonusSkill>();
                break;

            case SkillType.KillBonusDamage:
                passive = target.gameObject.AddComponent<KillBonusDamageSkill>();
                passive.CreateUsingSchema(passives.KillBonusDamage);
                break;

            case SkillType.Regen:
                passive = target.gameObject.AddComponent<RegenSkill>();
                passive.CreateUsingSchema(passives.Regen);
                break;

            // Unmapped types log a warning and return before the procChance/Init step, adding
            // nothing.
            default:
                Debug.LogWarning("Not implemented");
                return;
        }
        if (passive != null)
        {
            // procChance is assigned before Init runs.
            passive.procChance = procChance;
            passive.Init();
        }
    }

    /// <summary>
    /// Static path for adding a skill without a PassiveSkillCreator instance. It maps only the
    /// types listed here, so the stat, healing, bonus and regen types that CreateByEnum handles
    /// fall to default and add nothing. Unlike Update, it does not call target.UpdatePassiveSkills.
    /// </summary>
    public static void AddPassiveSkillBySkillType(SkillType passiveSkillType, float procChance, CharController target)
    {
        PassiveSkill passive = null;
        switch (passiveSkillType)
        {
            case SkillType.DamageOverTime:
                passive = target.gameObject.AddComponent<DamageOverTimeSkill>();
                // Schema rows come from TBTable.Info.Crafting.Params rather than from the
                // serialized passives table.
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.DamageOverTime);
                break;

            case SkillType.DrainLife:
                passive = target.gameObject.AddComponent<DrainLifeSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.DrainLife);
                break;

            case SkillType.Enrage:
                passive = target.gameObject.AddComponent<EnrageSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.Enrage);
                break;

            case SkillType.KnockBack:
                KnockBackSkill knockBackPassive = target.gameObject.AddComponent<KnockBackSkill>();
                knockBackPassive.CreateUsingSchema(TBTable.Info.Crafting.Params.KnockBack);
                break;

            case SkillType.ReflectDamage:
                passive = target.gameObject.AddComponent<DamageReflectionSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.ReflectDamage);
                break;

            case SkillType.Slow:
                passive = target.gameObject.AddComponent<SlowSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.Slow);
                break;

            case SkillType.Stun:
                passive = target.gameObject.AddComponent<StunSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.Stun);
                break;

            case SkillType.Silence:
                passive = target.gameObject.AddComponent<SilenceSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.Silence);
                break;

            case SkillType.ExplodeOnKill:
                passive = target.gameObject.AddComponent<ExplodeOnKillSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.ExplodeOnKill);
                break;

            case SkillType.Fear:
                passive = target.gameObject.AddComponent<FearSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.Fear);
                break;

            case SkillType.RemoveDebuff:
                // Added bare, as in CreateByEnum, so passive stays null and the final step is
                // skipped.
                target.gameObject.AddComponent<RemoveDebuffSkill>();
                break;

            case SkillType.Block:
            case SkillType.BlockAttack:
                passive = target.gameObject.AddComponent<BlockPassiveSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.BlockAttack);
                break;

            case SkillType.AllyReflectDamage:
                passive = target.gameObject.AddComponent<AllyReflectDamageSkill>();
                passive.CreateUsingSchema(TBTable.Info.Crafting.Params.AllyReflectDamage);
                break;

            default:
                Debug.LogWarning("Not implemented");
                return;
        }
        if (passive != null)
        {
            passive.procChance = procChance;
            passive.Init();
        }
    }
}
