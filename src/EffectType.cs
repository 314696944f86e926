/// <summary>
/// Lists the stats and states an effect can change, then Number (26) and Invalid (27).
/// </summary>
public enum EffectType
{
    Armor,
    Life,
    Poison,
    Burning,
    ASPD,
    Critical,
    CriticalDamage,
    MoveSpeed,
    MindControl,
    Stun,
    Evasion,
    SkillDamage,

    SkillCooldown,
    SkillDuration,
    SkillResistence,

    FindFood,
    FindGold,
    FindItems,
    Damage,
    ArmorPierce,
    Silence,
    ArmorAir,
    ArmorElectric,
    ArmorFire,
    ArmorIce,
    ArmorPoison,

    Number,

    Invalid

}
