/*
 * Top bar with a title and close button that forwards close and buy-currency clicks to a listener.
 * Each click is guarded by a block flag that Init clears.
 */
using UnityEngine;

public class TopBarMenu : MonoBehaviour
{

    public SpriteText title;
    public UIButton button;

    private TopBarMenuListener _listener;
    private bool _closeBlocked = false;
    private bool _goldSellerBlocked = false;

    public void Init(string title, TopBarMenuListener listener)
    {
        this.title.Text = title;

        _listener = listener;
        
        button.scriptWithMethodToInvoke = this;
        // Only the close button is wired here; the buy methods are not bound by this class.
        button.methodToInvoke = "CloseButton";

        _closeBlocked = false;
        _goldSellerBlocked = false;
    }

    public void BuyGoldButton()
    {
        // One flag blocks both gold and silver purchases.
        if (_goldSellerBlocked)
            return;
        _listener.OnBuyCurrencyButton(Currency.Gold);
    }

    public void BuySilverButton()
    {
        if (_goldSellerBlocked)
            return;
        _listener.OnBuyCurrencyButton(Currency.Silver);
    }

    public void CloseButton()
    {
        if (_closeBlocked)
            return;
        _listener.OnCloseButton();
    }

    public void SetGoldSellerBlocked(bool v)
    {
        _goldSellerBlocked = v;
    }

    public void SetCloseBlocked(bool v)
    {
        _closeBlocked = v;
    }

}
