/*
 * Hides the popup's assistant, panel and reward list and spawns a card board for the pending
 * reward as a child of the popup. Each frame it waits for the board to finish, then clears the
 * reward and moves to the chest offer.
 */
using System;
using UnityEngine;

public class CardboardState : DailyRewardState
{
    public override void OnEnter(DailyRewardPopupOld owner)
    {
        Hierarchy.EnsureGameObjectActivity(owner._gameAssistant, false);
        Hierarchy.EnsureGameObjectActivity(owner._panel, false);
        Hierarchy.EnsureGameObjectActivity(owner._rewardList, false);

        owner.Cardboard = UnityEngine.Object.Instantiate(owner._cardboardPrefab) as CardBoard;
        owner.Cardboard.transform.parent = owner.transform;
        Hierarchy.PositionZ(owner.Cardboard.transform, owner.transform.position.z - 2.0f);
        owner.Cardboard.Init(owner.Reward, CardBoard.TreasureLootIcons, false, false);
        owner.Cardboard.ShowCards(false);
    }

    public override void Update(DailyRewardPopupOld owner)
    {
        // A destroyed or missing board also ends the state, so the popup does not stall here.
        if (owner.Cardboard == null || owner.Cardboard.IsFinished()) // When the animation is over.
        {
            owner.Reward = null;
            owner.ChangeState(new OfferChestState());
        }
    }
}
