public enum RatingEvent : int
{
    /// <summary>
    /// Explicit values keep these codes fixed when members are added.
    /// </summary>
    CraftSilver = 0,
    CraftGold = 1,
    WinPVP = 2
}
