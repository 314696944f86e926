/// <summary>
/// Tank is 0, so an unset CharFunction reads as Tank.
/// </summary>
public enum CharFunction {
    Tank,
    Healer,
    DPS    
}
