/*
 * Fills a pooled scroll list with season winners read from CacheGuildInternal.SeasonWinnersCache.
 * Init stores the callback handed to every row and fills right away if the cache exists and is not
 * dirty. Show activates the tab and, when the cache is dirty, starts a coroutine that requests the
 * hall of fame, shows the activity indicator and sets IsProcessing while waiting, then refills the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class HallOfFameTab : MonoBehaviour
{
	public UIPoolScrollList _scrollList;
	public GameObject _activityIndicator;
	System.Action<SeasonWinnerInfo> EventCheckGuild;

	public bool IsProcessing { get; protected set; }


	public void Init(System.Action<SeasonWinnerInfo> eventCheckGuild)
	{
		EventCheckGuild = eventCheckGuild;
		if (!CacheGuildInternal.IsSeasonWinnersDirty && CacheGuildInternal.SeasonWinnersCache != null)
			FillScrollList();
	}

	private void FillScrollList()
	{
		_scrollList.EventFillData = OnFillCardData;
		((UIScrollList)_scrollList).ClearList(true);
		_scrollList.Init(CacheGuildInternal.SeasonWinnersCache.Length);
		_scrollList.RefreshListItems();
	}

	IEnumerator GetSeasonWinners()
	{
		IsProcessing = true;
		_activityIndicator.SetActiveRecursively(true);
		var failure = GuildManager.Instance.GetHallOfFame();
		yield return failure.coroutine;
		// The list is refilled only when the request did not report failure.
		if (!failure.Value && CacheGuildInternal.SeasonWinnersCache != null)
			FillScrollList();
		_activityIndicator.SetActiveRecursively(false);
		IsProcessing = false;
	}

	void OnFillCardData(IUIListObject itemObject, int itemIndex)
	{
		SeasonWinnerContent content = itemObject.gameObject.GetComponent<SeasonWinnerContent>();
		// Indexes past the cache length leave the row unchanged.
		if (itemIndex < CacheGuildInternal.SeasonWinnersCache.Length)
		{
			SeasonWinnerInfo info = CacheGuildInternal.SeasonWinnersCache[itemIndex];
			// Rows alternate direction by index parity: index 0 gives 0 and index 3 gives 1.
			content.Init(EventCheckGuild, info, (SeasonWinnerContent.Direction)(itemIndex % 2));
		}
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		_activityIndicator.SetActiveRecursively(false);
		if (CacheGuildInternal.IsSeasonWinnersDirty)
			StartCoroutine(GetSeasonWinners());
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
}
