/*
 * Fills four gift slots from a list of vault gift descriptions, showing each present gift with a
 * newly instantiated icon and hiding the slots left unused.
 */
using System;
using UnityEngine;

public class GiftContainerContent : MonoBehaviour
{
    public const int _giftLimit = 4;

    public GiftContent[]    _giftContents = null;

    public ResourcesAsset[] _giftIcons = null;

    public void Init(Action<GiftContent> eventGrabGift, GuildVaultGiftDescription[] infoList)
    {
        for (int i = 0; i < _giftLimit; ++i)
        {
            if (i < infoList.Length)
            {
                _giftContents[i].Show(eventGrabGift, infoList[i], GetGiftIcon(infoList[i].giftFromPurchase));
            }
            else
            {
                _giftContents[i].Hide();
            }
        }
    }

    public GameObject GetGiftIcon(GuildVaultGiftReason inAppType)
    {
        // Enum values 0 and 1 both map to icon 0, and value 3 maps to icon 2.
        int index = Mathf.Max((int)inAppType - 1, 0);
        return Instantiate(_giftIcons[index].LoadPrefab()) as GameObject;
    }
}
