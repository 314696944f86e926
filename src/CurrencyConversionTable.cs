/*
 * Converts an amount of any currency to its gold value with fixed ratios, rounding fractional
 * results up.
 */
using UnityEngine;

public class CurrencyConversionTable
{
    private float stoneToGoldRatio = 0.1f;
    private float silverToGoldRatio = 0.2f;

    public CurrencyConversionTable() { }

    public int ConvertToGold(Currency currency, int amount)
    {
        switch (currency)
        {
            case Currency.Silver:
                // Rounding up means 7 silver gives 7 * 0.2 = 1.4, which becomes 2 gold.
                return Mathf.CeilToInt(amount * silverToGoldRatio);
            case Currency.Stone:
                return Mathf.CeilToInt(amount * stoneToGoldRatio);
            case Currency.Gold:
                return amount;
        }
        Debug.Log("Convertion Error");
        return amount;
    }
}
