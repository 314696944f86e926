/*
 * Picks an icon prefab array by seller mode, clones the entry at the given index and shrinks the
 * clone. The three arrays are set in the Inspector and indexed independently.
 */
using UnityEngine;

public class ChestIconBank : MonoBehaviour
{
    public GameObject[] chestIcons;
    public GameObject[] silverIcons;
	public GameObject[] stoneIcons;

    public GameObject InstantiateIcon(GoldSellerContent.Mode mode, int index)
    {
        GameObject[] icons = null;
        // Inapp, Tapjoy and VideoRewards share the chest icons. Any other mode leaves icons null,
        // so indexing it throws.
        switch (mode)
        {
            case GoldSellerContent.Mode.Inapp:
            case GoldSellerContent.Mode.Tapjoy:
            case GoldSellerContent.Mode.VideoRewards:
                icons = chestIcons;
                break;
            case GoldSellerContent.Mode.ExchangeGoldForSilver:
                icons = silverIcons;
                break;
            case GoldSellerContent.Mode.ExchangeGoldForStone:
                icons = stoneIcons;
                break;
        }

        GameObject chest = Instantiate(icons[index]) as GameObject;

        // Scales relative to the prefab's own scale, e.g. 2 becomes 1.1.
        chest.transform.localScale = chest.transform.localScale * 0.55f;
        return chest;
    }
}
