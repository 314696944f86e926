public enum Currency : int
{
    Silver = 0,
    Gold,
    Stone,

    /// <summary>
    /// Number counts the real currencies; Dollar and Invalid come after it.
    /// </summary>
    Number,
    
    Dollar,
    Invalid
    // Checked by UpgradeButton against the bank balance; no price is set in it.
    , Food
}

// Character codes of the currency symbols in the symbol font
public enum CurrencyFontSymbols : int
{
    Silver = 125,
    Gold = 123,
    Dollar = 93,
    Stone = 91
}
