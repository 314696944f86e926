/*
 * Shows one banner section for the given type and fills in the chest and scroll prices.
 */
using UnityEngine;

public class ResultBanner : MonoBehaviour
{
    public GameObject _shopContent;

    public GameObject _chestContent;
    public GameObject _scrollContent;

    public SpriteText _chestPriceLabel;
    public SpriteText _scrollPriceLabel;

    public void Init(BannerType type)
    {
        // Exactly one section is active for GoldSeller, Chest or Scroll; any other type hides all
        // three.
        _shopContent.SetActiveRecursively(type == BannerType.GoldSeller);
        _chestContent.SetActiveRecursively(type == BannerType.Chest);
        _scrollContent.SetActiveRecursively(type == BannerType.Scroll);

        // Both prices are set whatever the type.
        _chestPriceLabel.Text = TBTable.Info.Bazaar.GetPriceInGold(BazaarAsset.GearChest).ToString();
        _scrollPriceLabel.Text = TBTable.Info.Bazaar.GetPriceInGold(BazaarAsset.BigScrollChest).ToString();
    }
}
