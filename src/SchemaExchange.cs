/*
 * Exchange rates for stone and silver, used to price an amount in gold.
 */
using UnityEngine;

public class SchemaExchange
{
	public int stone;
	public int silver;
	
	public int GetRatioForCurrency(Currency currency)
	{
		switch(currency)
		{
			case Currency.Silver:
				return this.silver;
			case Currency.Stone:
				return this.stone;
			default:
				return 0;
		}
	}
	
	public SchemaExchange()
	{
	}
	
	/// <summary>
	/// Divides and rounds up so a partial gold is charged whole: 250 silver at a rate of 100 costs
	/// 3 gold; gold passes through unchanged.
	/// </summary>
	public int GetCurrencyForGold(Currency currency, int amount)
	{
		switch(currency)
		{
			case Currency.Silver:
				return Mathf.CeilToInt((float)amount / silver);
			case Currency.Stone:
				return Mathf.CeilToInt((float)amount / stone);
			case Currency.Gold:
				return amount;				
			default:
				return 0;
		}
	}
}
