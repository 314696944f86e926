/*
 * Detail popup for one bazaar offer. Init chooses between a buy view, with cost and price
 * breakdown, and a use view for an owned chest, then places the chest icon and keeps the chance
 * tags only for gear chests. The popup registers itself with PopupManager for its lifetime, and
 * its acquire button closes it before handing the action to the content wrapper.
 */
using System;
using UnityEngine;

public class BazaarCheckPopup : MonoBehaviour
{
    public GameObject _epicChanceTag;
    public GameObject _mythicChanceTag;
    public GameObject _buyButton;
    public GameObject _useButton;
    public SpriteText _costValueLabel;
    public Transform _chestAnchor;

    // Price description
    public GameObject _priceDescription;
    public SpriteText _fullPriceLabel;
    public SpriteText _discountLabel;
    public SpriteText _finalPriceLabel;
    public SpriteText _savingPriceLabel;

    private BazaarContentWrapper _content;

    private void Awake()
    {
        PopupManager.Instance.RegisterPopup(this, false, true);
    }

    private void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }

    public void Init(BazaarContentWrapper content)
    {
        ChatManager.Instance.HideFromInteraction();
        _content = content;

        // Owned chests show the use button only when the inventory has room; no price applies, so
        // the description object is removed.
        if (_content.IsOwned)
        {
            Hierarchy.EnsureGameObjectActivity(_buyButton, false);
            Hierarchy.EnsureGameObjectActivity(_useButton, !content.IsInventoryFull);
            Destroy(_priceDescription);
        }
        else
        {
            Hierarchy.EnsureGameObjectActivity(_buyButton, true);
            Hierarchy.EnsureGameObjectActivity(_useButton, false);
            // The cost appears both as plain label text and in the buy button's currency field.
            _costValueLabel.text = content.Cost.ToString();
            CurrencyField cf = _buyButton.GetComponent<CurrencyField>();
            cf.SetupForCurrency(Currency.Gold, content.Cost);
            SetupPriceDescription(_content.Type);
        }
        SetupIconChest(_content.Type);
        SetupChancesTag(_content.Type);
    }

    // Called from prefab
    private void OnCloseButton()
    {
        Destroy(this.gameObject);
        ChatManager.Instance.Hide(1f);
    }

    private void OnAcquireButton()
    {
        // The popup is closed first; Unity defers Destroy to the end of the frame, so _content can
        // still be used on the next line.
        OnCloseButton();
        _content.OnAcquireButton();
    }

    private void SetupIconChest(BazaarAsset bazaarType)
    {
        ChestItemsPreview chestItemsPreview = GetComponent<ChestItemsPreview>();
        GameObject chestIconInstance = chestItemsPreview._bazaarIconBank.GetIcon(bazaarType);
        chestIconInstance.transform.ParentToAndResetLocals(_chestAnchor);
    }

    private void SetupPriceDescription(BazaarAsset bazaarType)
    {
        if (_content.IsOwned)
        {
            _fullPriceLabel.text = string.Empty;
            _discountLabel.text = string.Empty;
            _finalPriceLabel.text = string.Empty;
            _savingPriceLabel.text = string.Empty;
        }
        else
        {
            // In this branch the final price is always filled in; StarterChest gets fixed strings
            // for the other labels, the four listed chest types lose the whole breakdown, and any
            // other type keeps it with just the final price.
            _finalPriceLabel.text = _content.Cost.ToString();

            switch (bazaarType)
            {
                case BazaarAsset.StarterChest:
                    _fullPriceLabel.text = "200";
                    _discountLabel.text = "120";
                    _savingPriceLabel.text = "120";
                    break;
                case BazaarAsset.Treasure:
                    Destroy(_priceDescription);
                    break;
                case BazaarAsset.GearChest:
                    Destroy(_priceDescription);
                    break;
                case BazaarAsset.BigScrollChest:
                    Destroy(_priceDescription);
                    break;
                case BazaarAsset.ScrollChest:
                    Destroy(_priceDescription);
                    break;
                default:
                    break;
            }
        }
    }
    private void SetupChancesTag(BazaarAsset chestType)
    {
        // Epic and mythic chance tags apply only to GearChest; for any other type they are
        // destroyed.
        if (chestType != BazaarAsset.GearChest)
        {
            Destroy(_epicChanceTag);
            Destroy(_mythicChanceTag);
        }
    }
}
