/*
 * Popup that asks the player to cover a currency shortfall with gold. Init converts the missing
 * amount to a gold cost through the home castle's conversion table and stores it. It then fills
 * the title, description and cost labels and wires both buttons by method name. When pressed, the
 * trade button compares that cost with the team's gold balance. Either branch, like the close
 * button, ends by destroying the popup's GameObject, which unregisters it from the popup manager.
 */
using UnityEngine;

public class GetMorePopup : MonoBehaviour
{

    public SpriteText costLabel;
    public SpriteText titleLabel;
    public SpriteText currentTextLabel;
    public UIButton tradeButton;
    public UIButton closeButton;

    /// <summary>
    /// Gold equivalent of the missing amount. Init sets it before any label or button uses it.
    /// </summary>
    private int upgradeCostGold;

    private void Awake()
    {
		PopupManager.Instance.RegisterPopup(this, true, true);
    }

    private void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }

    public void Init(Currency currency, int amount)
    {
        CurrencyConversionTable currencyConversionTable = CacheHomeCastle.GetCurrencyConversionTable();
        upgradeCostGold = currencyConversionTable.ConvertToGold(currency, amount);
        InitTitle(currency);
        InitText(currency, amount);
        InitCost();
        InitButtons();
    }
    
    private void InitTitle(Currency c)
    {
        titleLabel.Text = "Not enough " + CurrencyUtil.GetColor(c) + c.ToString();
    }

    private void InitText(Currency c, int amount)
    {
        currentTextLabel.Text = GetNotEnoughCurrencyDescription(c, amount);
    }
    
    private string GetNotEnoughCurrencyDescription(Currency c, int amount)
    {
        // The text is built by concatenation, so each amount and currency name is preceded by its
        // currency color and the plain parts by this label's own color.
        Color regularColor = currentTextLabel.color;
        string description = "You need " + CurrencyUtil.GetColor(c) + amount.ToString() + regularColor + " more " + CurrencyUtil.GetColor(c) + c.ToString() +
            ". Convert " + CurrencyUtil.GetColor(Currency.Gold) + upgradeCostGold.ToString() + " gold " + regularColor + " into " + amount.ToString() + "?";
        return description;
    }

    private void InitCost()
    {
        costLabel.Text = upgradeCostGold.ToString();
        costLabel.SetColor(CurrencyUtil.GetColor(Currency.Gold));
    }

    private void InitButtons()
    {
        // UIButton calls methods by name, so these strings must match the private method names
        // exactly; renaming a method without its string breaks the link.
        tradeButton.scriptWithMethodToInvoke = this;
        tradeButton.methodToInvoke = "ChangeGoldClick";

        closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "OnCancelClick";
    }

    private void ChangeGoldClick()
    {
        // Only a balance strictly below the cost takes the shortfall path. A balance of 50 against
        // a cost of 50 counts as enough.
        if (CacheTeamInfo.GetBankBalance(Currency.Gold) < upgradeCostGold)
        {
            CloseAndOpenGoldPopup();
        }
        else
        {
            CloseAndChangeGold();
        }
    }
    
    private void CloseAndChangeGold()
    {
        SendChangeRequest();
        Close();
    }

    private void CloseAndOpenGoldPopup()
    {
        Close();
    }

    private void SendChangeRequest()
    {
    }

    private void OnCancelClick()
    {
        Close();
    }

    private void Close()
    {
        Destroy(gameObject);
    }


}
