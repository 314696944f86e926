/*
 * Maps each currency to its palette colour, its hex colour markup string and its font glyph for
 * text labels. Currencies other than Gold, Silver, Stone and Dollar fall back to black,
 * "[#FFFFFF]" and an empty string.
 */
using UnityEngine;

public class CurrencyUtil
{
	public static Color GetColor(Currency currency)
	{
		switch(currency)
		{
			case Currency.Gold: return ColorPalette.gold;
			case Currency.Silver: return ColorPalette.silver;
			case Currency.Stone: return ColorPalette.stone;
			case Currency.Dollar: return ColorPalette.dollar;

			default:
				return Color.black;
		}
	}

	public static string GetHexColor(Currency currency)
	{
		switch(currency)
		{
		case Currency.Gold: return ColorPalette.goldHex;
		case Currency.Silver: return ColorPalette.silverHex;
		case Currency.Stone: return ColorPalette.stoneHex;
		case Currency.Dollar: return ColorPalette.dollarHex;

		default:
			return "[#FFFFFF]";
		}
	}
	
	public static string GetFontSymbol(Currency currency)
	{
		switch(currency)
		{
		case Currency.Dollar: return GetFontSymbol(CurrencyFontSymbols.Dollar);
		case Currency.Gold: return GetFontSymbol(CurrencyFontSymbols.Gold);
		case Currency.Silver: return GetFontSymbol(CurrencyFontSymbols.Silver);
		case Currency.Stone: return GetFontSymbol(CurrencyFontSymbols.Stone);

		default:
			return string.Empty;
		}
	}
	
    /// <summary>
    /// Casts the enum value straight to a char, so each CurrencyFontSymbols value must equal its
    /// glyph's character code in the font. The glyph is prefixed with the same white markup that
    /// GetHexColor uses as its fallback.
    /// </summary>
    private static string GetFontSymbol(CurrencyFontSymbols fontSymbols)
    {
		return "[#FFFFFF]"+(char)fontSymbols;
    }
}
