/// <summary>
/// Progressing attributes are stats that are controlled by the progress of skills unlocked and level up.
/// </summary>
public enum ProgressingAttribute
{
    /// <summary>
    /// Number must stay last; it counts the attributes (29) and is not an attribute itself.
    /// </summary>
    MinDamage,
    MaxDamage,
    Armor,
    AttackDistance,
    AttackSpeed,
    Critical,
    Dodge,
    MaxLife,
    Toughness,
    WalkSpeed,
    Vision,
    SkillDamage,
    SkillCooldown,
    SkillDuration,
    CriticalDamage,
    FindFood,
    FindGold,
    FindItems,
    SkillResistence,
    MeleeResistence,
    ProjectileResistence,
    ControlTimeResistence,
    AirWeakness,
    ElectricWeakness,
    FireWeakness,
    IceWeakness,
    PoisonWeakness,
    MinMagicalDamage,
    MaxMagicalDamage,
    Number
};
