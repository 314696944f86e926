/// <summary>
/// Explicit int base; values follow order, Buy = 0, Register = 1, Defeat = 2.
/// </summary>
public enum PeaceTreatyReason : int
{
    /// <summary>
    /// Paying Peace Treaty
    /// </summary>
    Buy,

    /// <summary>
    /// Being newly registered (non tutorial players should have access to an allowed amount of peace treaties)
    /// </summary>
    Register,

    /// <summary>
    /// Losing an "entire" battle
    /// </summary>
    Defeat,

    /// <summary>
    /// Marks no valid reason.
    /// </summary>
    Invalid
}
