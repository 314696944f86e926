/// <summary>
/// Character roles; Tank is an alias of Tanker, so both are 0, then Healer 1 and DPS 2.
/// </summary>
public enum CharFunction {
    Tanker,
    Tank = Tanker,
    Healer,
    DPS    
}
