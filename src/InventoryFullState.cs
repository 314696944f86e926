/*
 * Keeps the popup open with the full-inventory alert and close button shown, and leaves the use
 * button visible but disabled so it cannot be pressed.
 */
using UnityEngine;

public class InventoryFullState : DailyRewardState
{
    public override void OnEnter(DailyRewardPopupOld owner)
    {
        Hierarchy.EnsureGameObjectActivity(owner._panel, true);
        Hierarchy.EnsureGameObjectActivity(owner._rewardList, true);
        Hierarchy.EnsureGameObjectActivity(owner._useButton, true);
        Hierarchy.EnsureGameObjectActivity(owner._buyButton, false);
        Hierarchy.EnsureGameObjectActivity(owner._closeButton, true);
        Hierarchy.EnsureGameObjectActivity(owner._inventoryFullAlert, true);

        owner._useButton.controlIsEnabled = false;
    }
}
