/*
 * Shows the free daily chest offer: among the action buttons only the use button is shown, with
 * the daily reward text and a preview of the daily chest's icons. Using it takes the cached daily
 * reward, removes it from the cache and hands it to the card board state. Leaving destroys the
 * preview icons.
 */
using UnityEngine;

public class FreeDailyChestState : DailyRewardState
{
    public override void OnEnter(DailyRewardPopupOld owner)
    {
        Hierarchy.EnsureGameObjectActivity(owner._gameAssistant, true);
        Hierarchy.EnsureGameObjectActivity(owner._panel, true);
        Hierarchy.EnsureGameObjectActivity(owner._rewardList, true);
        Hierarchy.EnsureGameObjectActivity(owner._useButton, true);
        Hierarchy.EnsureGameObjectActivity(owner._buyButton, false);
        Hierarchy.EnsureGameObjectActivity(owner._closeButton, false);
        Hierarchy.EnsureGameObjectActivity(owner._inventoryFullAlert, false);
        Hierarchy.EnsureGameObjectActivity(owner._treasureTitleLabel, false);
        owner._textLabel.Text = owner._dailyRewardText;

        InitializeIconsPreview(owner, BazaarAsset.DailyChest);
    }

    public override void OnUseButton(DailyRewardPopupOld owner)
    {
        // The reward is read before RemoveDailyReward so the popup still holds it after the cache
        // drops it.
        owner.Reward = CentralCache.info.DailyReward;
        CentralCache.info.RemoveDailyReward();

        owner.ChangeState(new CardboardState());
    }

    public override void OnExit(DailyRewardPopupOld owner)
    {
        ChestItemsPreview chestItemsPreview = owner.gameObject.GetComponent<ChestItemsPreview>();
        chestItemsPreview._iconListLoop.DestroyItems();
    }
}
