/// <summary>
/// Stat kinds, implicitly numbered from Damage (0); Number counts the real stats.
/// </summary>
public enum Stat
{
    Damage,
    MaxLife,
    Armor,
    Toughness,
    Critical,
    AttackSpeed,
    Dodge,
    AttackDistance,
    WalkSpeed,
    Vision,
    SkillDamage,
    SkillCooldown,
    SkillDuration,
    SkillResistence,
    CriticalDamage,
    FindFood,
    FindGold,
    FindItems,
    MeleeResistence,
    ProjectileResistence,
    ControlTimeResistence,
    ArmorAir,
    ArmorElectric,
    ArmorFire,
    ArmorIce,
    ArmorPoison,
    /// <summary>
    /// Number is 26, because Damage through ArmorPoison take the values 0 to 25.
    /// </summary>
    Number
}
