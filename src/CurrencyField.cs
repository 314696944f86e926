/*
 * Writes a currency symbol, a colour tag and a number into a SpriteText label. The number is
 * tinted with the shortage colour when the team's balance cannot cover it. Awake clears the label
 * and turns on colour-tag parsing so the prepended tags are interpreted rather than shown.
 */
using UnityEngine;

public class CurrencyField : MonoBehaviour
{
    public SpriteText label;

    public CurrencyField()
    {
    }

    void Awake()
    {
        // Falls back to a SpriteText on this object when none is assigned in the inspector.
        if (label == null)
            label = gameObject.GetComponent<SpriteText>();

        label.Text = string.Empty;
        label.parseColorTags = true;
        label.SetColor(Color.white);
    }

    public void SetupForCurrency(Currency currency, int value)
    {
        if (label == null)
            label = gameObject.GetComponent<SpriteText>();

        // Only gold and stone are checked against the bank balance, so with a balance of 50 and a
        // value of 80 the number turns red; other currencies always get their own colour.
        if (currency == Currency.Gold || currency == Currency.Stone)
        {
            // validate crystal and gold
            if (CacheTeamInfo.GetBankBalance(currency) < value)
            {
                // tints red due to insufficient balance
                label.Text = CurrencyUtil.GetFontSymbol(currency) +
                    ColorPalette.notEnoughCurrency
                    + value.ToString();
            }
            else
            {
                // formats normally depending on currency type
                label.Text = CurrencyUtil.GetFontSymbol(currency)
                    + CurrencyUtil.GetHexColor(currency)
                    + value.ToString();
            }
        }
        else
        {
            // formats normally depending on currency type
            label.Text = CurrencyUtil.GetFontSymbol(currency)
                + CurrencyUtil.GetHexColor(currency)
                + value.ToString();
        }
    }

    /// <summary>
    /// /Can customize this currencyType if you know what you're doing
    /// </summary>
    /// <param name="currency"></param>
    /// <param name="value"></param>
    public void SetupForCurrency(Currency currency, string value, bool redTint=false)
    {
       // No balance check and no label lookup happen here, so the caller picks the tint and passes
       // preformatted text, and the label must already be set.
       if (!redTint)
        {
            label.Text = CurrencyUtil.GetFontSymbol(currency)
                     + CurrencyUtil.GetHexColor(currency)
                     + value;
        } else
        {
            label.Text = CurrencyUtil.GetFontSymbol(currency)
                    + ColorPalette.notEnoughCurrency
                    + value;
        }
    }
}
