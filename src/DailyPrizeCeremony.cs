/*
 * Plays the reveal for a daily reward. It spawns an end-message prefab over a black backdrop and
 * shows the loot. Then it refreshes the daily-reward caches, plays the item sound and waits for a
 * tap before hiding the message. Coroutines run on the controller popup because this class is not
 * a MonoBehaviour.
 */
using UnityEngine;
using System.Collections;

public class DailyPrizeCeremony
{
    // ----------------------------------------------
    // Constructor
    // ----------------------------------------------

    public DailyPrizeCeremony(DailyRewardPopup controller)
    {
        _controller = controller;
    }

    // ----------------------------------------------
    // Public
    // ----------------------------------------------

    public virtual IEnumerator Play(LootBag loot)
    {
        BazaarCerimonyEndMessage endMessage = InstantiateEndMessage();
        endMessage.animation.Play();

        // Each step yields on a nested coroutine, so the cache refresh and sound wait until the
        // loot message has finished.
        yield return _controller.StartCoroutine(endMessage.ShowGiftChestMessage(loot));

        CentralCache.info.DailyReward.UpdateCaches();

        PrefabBank.Instance.PlayRevealedItemSFX(loot);

        yield return _controller.StartCoroutine(BazaarCeremonyWrapper.WaitForTap());

        endMessage.Hide();
    }

    // ----------------------------------------------
    // Private
    // ----------------------------------------------

    private BazaarCerimonyEndMessage InstantiateEndMessage()
    {
        GameObject endMessageObj = (GameObject)Object.Instantiate(_controller._ceremonyPrefab);
        endMessageObj.transform.position = new Vector3(0f, 0f, -10f);

        // The black frame is activated and placed at z -9, one unit from the message at -10, so
        // the two layer at fixed depths.
        Hierarchy.EnsureGameObjectActivity(_controller._blackFrame, true);
        Hierarchy.PositionZ(_controller._blackFrame.transform, -9f);

        return endMessageObj.GetComponent<BazaarCerimonyEndMessage>();
    }

    // ----------------------------------------------
    // Private Data
    // ----------------------------------------------

    protected DailyRewardPopup _controller;
}
