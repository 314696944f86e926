/// <summary>
/// Eight hero skills numbered 0 to 7; Number is 8, then Invalid.
/// </summary>
public enum HeroSkills {
    FireArrow,
    Confuse,
    Summon,
    IronShout,
    SunShield,
    Berserk,
    Bombard,
    Pull,
    Number,
    Invalid
}
