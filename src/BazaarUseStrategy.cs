/*
 * Opens an owned bazaar item on the server and plays the matching reveal. PerformAcquisition
 * blocks input, picks the request type from the content type, and waits for
 * ExecuteUseScrollRequest or ExecuteUseRequest, which queue the request, wait for it, play a card
 * board or ceremony and refresh the bazaar. Input is released only after a short pause at the end,
 * so another buy or use started through these strategies exits at once until then.
 */
using System;
using System.Collections;
using UnityEngine;

public class BazaarUseStrategy : BazaarAcquisitionStrategy
{
    /// <summary>
    /// Server id of the chest to open; BazaarBuyStrategy passes the id from its purchase response.
    /// </summary>
    string _chestId;

    public BazaarUseStrategy(MenuBazaarController controller, BazaarContentWrapper contentSelected, bool ignoreQueue, string chestId) : base(controller, contentSelected, ignoreQueue)
    {
        _chestId = chestId;
    }

    protected override IEnumerator PerformAcquisition()
    {
        if (_controller.IsInputBlocked())
        {
            yield break;
        }

        _controller.BlockInput();
        ChatManager.Instance.HideFromInteraction();
        _contentSelected.UseButton.controlIsEnabled = false;
        // Scrolls go through their own request; Treasure and GuildVaultGiftChest are opened as
        // lotteries by chest id; every other type is a plain chest use.
        switch (_contentSelected.Type)
        {
            case BazaarAsset.Scroll:
                UseScrollRequest scrollRequest = new UseScrollRequest((_contentSelected as BazaarScrollContent).Scroll);
                yield return _controller.StartCoroutine(ExecuteUseScrollRequest(scrollRequest));
                break;

            case BazaarAsset.Treasure:
                yield return _controller.StartCoroutine(ExecuteUseRequest(new UseLotteryRequest(_chestId, BazaarAsset.Treasure)));
                break;

            case BazaarAsset.GuildVaultGiftChest:
                yield return _controller.StartCoroutine(ExecuteUseRequest(new UseLotteryRequest(_chestId, BazaarAsset.GuildVaultGiftChest)));
                break;

            default:
                UseChestRequest chestRequest = new UseChestRequest(_contentSelected.Type, _chestId);
                yield return _controller.StartCoroutine(ExecuteUseRequest(chestRequest));
                break;
        }

        // Short pause after the request and any awaited reveal before input is released.
        yield return new WaitForSeconds(0.2f);

        _controller.UnblockInput();
        ChatManager.Instance.Hide(1f);
    }

    private IEnumerator ExecuteUseRequest(SingleServerRequest request)
    {
        RequestQueue.Instance.Add(request);
        yield return _controller.StartCoroutine(request.WaitForCompletion());
        if(request.WasSuccessful())
        {               
            BazaarCeremonyWrapper ceremony = null;
            // Treasure is marked used before its card board plays; the loop holds this coroutine,
            // and so the input block, until the cards are done.
            if(_contentSelected.Type == BazaarAsset.Treasure)
            {
                OnUseRequestSuccess();
                UseLotteryRequest useLotteryRequest = request as UseLotteryRequest;
                CardBoard cardboard = GameObject.Instantiate(_controller._lotteryPrefab) as CardBoard;
                cardboard.transform.PositionZ(-20f);

                cardboard.Init(useLotteryRequest.Loot,CardBoard.TreasureLootIcons);
                cardboard.ShowCards(false);
                while(!cardboard.IsFinished())
                {
                    yield return null;
                }
		    }
		    else if (_contentSelected.Type == BazaarAsset.GuildVaultGiftChest) {
				// The chest at the front of the cached queue supplies the in-app type for the gift
				// ceremony; this branch does not call OnUseRequestSuccess.
				CacheGuildVaultChest chest = (CacheGuildVaultChest)_contentSelected.CacheChests.Peek();
                UseLotteryRequest useLotteryRequest = request as UseLotteryRequest;
                ceremony = _controller.PlayGiftsCeremony(useLotteryRequest.Loot, chest.InAppType);
                useLotteryRequest.Loot.UpdateCaches();
            }
            else
            {
                UseChestRequest useChestRequest = request as UseChestRequest;
                // A full inventory comes back as a successful request with InventoryFull set: the
                // chest stays owned and the bazaar is marked full instead of playing a ceremony.
                if (useChestRequest.InventoryFull == false)
                {
                    OnUseRequestSuccess();
                    if (_contentSelected.Type == BazaarAsset.ScrollChest || _contentSelected.Type == BazaarAsset.BigScrollChest)
                    {
                        ceremony = _controller.PlayScrollsCeremony(_contentSelected.Type, TBTable.Info.Bazaar.GetChestsInfo(_contentSelected.Type));
                    }
                    else
                    {
                        ceremony = _controller.PlayItemsCeremony(_contentSelected.Type, useChestRequest.processedResponse);
                    }
				}
                else if (IsRequestReportedInventoryFull(_contentSelected.Type, request))
                {
                    _controller.SetInventoryFull(true);
                    _contentSelected.SetChestOwned(true);
                }
            }

            if (ceremony != null)
            {
                while (!ceremony.IsFinished)
                {
                    yield return null;
                }
            }

            // These types are recorded as bought in the scroll cache and the selection is cleared
            // before the bazaar list is rebuilt.
            if(_contentSelected.Type == BazaarAsset.StarterChest ||
               _contentSelected.Type == BazaarAsset.BigScrollChest ||
               _contentSelected.Type == BazaarAsset.ScrollChest)
            {
                CacheScrolls.BuyScrollChest(_contentSelected.Type);
                _contentSelected = null;
            }
            _controller.FillBazaarContentList();
            _controller.MenuRefresh();
        }
        else
        {
            _contentSelected.UseButton.controlIsEnabled = true;
        }
    }

	private IEnumerator ExecuteUseScrollRequest(UseScrollRequest request) {
	    RequestQueue.Instance.Add(request);
	    yield return _controller.StartCoroutine(request.WaitForCompletion());
        // Feedback runs as its own coroutine without being awaited, so the pause and input release
        // in PerformAcquisition do not wait for it.
        if (request.WasSuccessful()) {            
			_controller.StartCoroutine(_controller.ShowFeedback());
	        _controller.MenuRefresh();
        } else {
            _contentSelected.UseButton.controlIsEnabled = true;
        }

        // Every content refreshes its scroll display whether or not the request succeeded.
        foreach (BazaarContentWrapper content in _controller.Contents) {
            content.RefreshScrollContent();
        }

        _controller.DestroyFocusHand(); //Assuming that if someone used a scroll and used the focus hand before, he knows what this thing does.
	}

    /// <summary>
    /// Marks the inventory for reload, clears the owned flag and re-enables both buttons.
    /// </summary>
    private void OnUseRequestSuccess()
    {
        CacheTeamInfo.InventoryDirty = true;
        _contentSelected.SetChestOwned(false);
        _contentSelected.BuyButton.controlIsEnabled = true;
        _contentSelected.UseButton.controlIsEnabled = true;
    }

    private bool IsRequestReportedInventoryFull(BazaarAsset contentType, SingleServerRequest request)
    {
        // Only a UseChestRequest carries the inventory-full flag; other request types report
        // false.
        if (request is UseChestRequest)
        {
            UseChestRequest c = (UseChestRequest)request;
            return c.InventoryFull;
        }

        return false;
    }
}
