/*
 * Plain holder for a reward of silver and stone amounts.
 */
using UnityEngine;

public class CurrencyAward  {
	public int silver;
	public int stone;
}
