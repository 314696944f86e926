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
}

// Character codes of the currency symbols in the symbol font
public enum CurrencyFontSymbols : int
{
    Silver = 125,
    Gold = 123,
    Dollar = 93,
    Stone = 91
}
