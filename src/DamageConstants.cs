/// <summary>
/// Lists attack kinds and elements, each ending in marker values after the real entries.
/// </summary>
public enum DamageType
{
    Melee,
    Projectile,
    Spell
}

public enum DamageElement
{
    Neutral,
    Fire,
    Spirit,
    Ice,
    Electric,
    Acid,
    Air,
    Spectral,

    /// <summary>
    /// Number equals the count of real elements (8); Mixed is 9 and Invalid 10.
    /// </summary>
    Number,

    Mixed,
    Invalid = Mixed + 1,
}
