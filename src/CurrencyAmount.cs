/*
 * Serializable pairing of a currency kind with an integer amount, both set by the constructor.
 */
using UnityEngine;
using System;

[Serializable]
public class CurrencyAmount
{
    public Currency currency = Currency.Gold;
    public int amount = 0;

    public CurrencyAmount(Currency currency, int amount)
    {
        this.currency = currency;
        this.amount = amount;
    }

}
