/// <summary>
/// Pairs a currency with an amount; GetCurrencyAmountDelta returns the cost as a negative change,
/// so 50 gold becomes -50.
/// </summary>
public class Price
{
    public Currency currency;
    public int amount;

    public Price(Currency currency, int amount)
    {
        this.currency = currency;
        this.amount = amount;
    }

    public CurrencyAmount GetCurrencyAmountDelta()
    {
        return new CurrencyAmount(currency, -amount);
    }
}
