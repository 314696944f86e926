/// <summary>
/// Research kinds take 0 to 9, so Number is 10 and Invalid is 11.
/// </summary>
public enum WarmasterResearch
{
    Catapult,
    Archer,
    Gate,
    Trap,
    WorldMapSpeed,
    SafeResources,
    Fortress,
    Spell,
    Tower,
    FastTravel,
    Number,
    Invalid
}
