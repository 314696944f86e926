/*
 * Wraps a UIButton so that each click is routed by name to a method on a caller-supplied script,
 * picking one method when enabled and another when disabled. Init must run before any click,
 * because it points the button at OnClick and sets the title. The priced overload also fills the
 * cost label, marking Food or Stone costs that exceed the bank balance. While disabled, Update
 * forces the button and its layers into sprite state 3 every frame.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour
{
    /// <summary>
    /// Sprite state index applied to the button and to every layer each frame while disabled.
    /// </summary>
    private const int DisabledStateIndex = 3;

    public SpriteText _costLabel;
    public UIButton _button;
    public GameObject _costContainer;
    public SpriteText _title;
    private MonoBehaviour _methodScript;
    private string _methodName;
    private string _methodNameDisabled;
    private bool _enabled = true;

    public void Init(Price price, string text, string methodName, string methodNameDisabled, MonoBehaviour methodScript)
    {
        this.InternalInit(text, methodName, methodNameDisabled, methodScript);
        this._costLabel.parseColorTags = true;
        this._costLabel.SetColor(Color.white);
        // Only Food and Stone are checked against the bank. For example, a Stone cost of 50 with a
        // balance of 30 shows the not-enough colour tag before 50; other currencies always use
        // their own colour.
        if ((price.currency == Currency.Food || price.currency == Currency.Stone) && (CacheTeamInfo.GetBankBalance(price.currency) < price.amount))
        {
            this._costLabel.Text = CurrencyUtil.GetFontSymbol(price.currency) + ColorPalette.notEnoughCurrency + price.amount.ToString();
        }
        else
        {
            this._costLabel.Text = CurrencyUtil.GetFontSymbol(price.currency) + CurrencyUtil.GetHexColor(price.currency) + price.amount.ToString();
        }
    }

    public void Init(string text, string methodName, string methodNameDisabled, MonoBehaviour methodScript)
    {
        this.InternalInit(text, methodName, methodNameDisabled, methodScript);
        if (this._costContainer != null)
        {
            this._costContainer.SetActiveRecursively(false);
        }
    }

    private void InternalInit(string text, string methodName, string methodNameDisabled, MonoBehaviour methodScript)
    {
        // Re-initialising resets to enabled, so an earlier SetButtonControlEnabled(false) does not
        // carry over.
        this._enabled = true;
        this._methodScript = methodScript;
        this._methodName = methodName;
        this._methodNameDisabled = methodNameDisabled;
        this._title.Text = text;
        // The button calls OnClick on this component, which then dispatches by name to
        // methodScript.
        this._button.scriptWithMethodToInvoke = this;
        this._button.methodToInvoke = "OnClick";
    }

    private void OnClick()
    {
        if (this._enabled)
        {
            if (this._methodName != null)
            {
                // A null method name makes the click do nothing.
                this._methodScript.Invoke(this._methodName, 0f);
            }
        }
        else if (this._methodNameDisabled != null)
        {
            this._methodScript.Invoke(this._methodNameDisabled, 0f);
        }
    }

    private void Update()
    {
        // Reapplied every frame while disabled; enabling again stops forcing the state but sets no
        // other state here.
        if (!this._enabled)
        {
            ((AutoSpriteBase)this._button).SetState(DisabledStateIndex);
            foreach (SpriteRoot root in this._button.layers)
            {
                root.SetState(DisabledStateIndex);
            }
        }
    }

    public void Hide()
    {
        if (this._costContainer != null)
        {
            this._costContainer.SetActiveRecursively(false);
        }
    }

    public void SetButtonControlEnabled(bool enabled)
    {
        // Only changes which method OnClick dispatches and whether Update forces the disabled
        // look; the button still receives clicks.
        this._enabled = enabled;
    }

    public bool IsButtonControlEnabled()
    {
        return this._enabled;
    }
}
