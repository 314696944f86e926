public enum RatingEvent : int
{
    /// <summary>
    /// Explicit values keep these codes fixed when members are added.
    /// </summary>
    CraftSilver = 0,
    CraftGold = 1,
    // BlacksmithContent's names for the rating events of a gold and a silver craft.
    ReceivePrismaticItem = CraftGold,
    ReceiveArcaneItem = CraftSilver,
    WinPVP = 2
}
