using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Honor rankings of the world map with global, regional and friends tabs. The popup is made once
/// and shown again by Init; global and regional results are kept until ResetInfo, at login.
/// </summary>
public class RankingPopup : MonoBehaviour
{
	public UIScrollList _scrollList;
	public UIButton _closeButton;
	public UIButton _globalTabButton;
	public UIButton _regionalTabButton;
	public UIButton _friendsTabButton;
	public FriendsRankingTab _friendsTab;
	public GameObject _activityIndicator;
	public GameObject _lineSeparator;
	public Transform _defaultHeaderContainer;

	private static Dictionary<RankingType, RankingRequest> _loadedRankings = new Dictionary<RankingType, RankingRequest>();

	public static RankingPopup CreatePopup()
	{
		RankingPopup popup = Instantiate(MapPrefabBank.Instance.rankingPopup) as RankingPopup;
		popup.gameObject.SetActiveRecursively(false);
		return popup;
	}

	public static void ResetInfo()
	{
		_loadedRankings.Clear();
	}

	public void Init()
	{
		gameObject.SetActiveRecursively(true);
		PopupManager.Instance.RegisterPopup(this, false, true);

		SetButton(_closeButton, "ClosePopup");
		SetButton(_globalTabButton, "ShowGlobal");
		SetButton(_regionalTabButton, "ShowRegional");
		SetButton(_friendsTabButton, "ShowFriends");
		_friendsTab.Init(this, _activityIndicator);

		ShowTab(RankingType.Global);
	}

	private void SetButton(UIButton button, string method)
	{
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = method;
	}

	private void ShowGlobal()
	{
		ShowTab(RankingType.Global);
	}

	private void ShowRegional()
	{
		ShowTab(RankingType.Regional);
	}

	private void ShowFriends()
	{
		ShowTab(RankingType.Friends);
	}

	private void ShowTab(RankingType type)
	{
		StopAllCoroutines();
		_friendsTab.Hide();
		_scrollList.ClearList(true);
		Hierarchy.EnsureGameObjectActivity(_activityIndicator, false);
		Hierarchy.EnsureGameObjectActivity(_lineSeparator, true);
		Hierarchy.EnsureGameObjectActivity(_defaultHeaderContainer.gameObject, type != RankingType.Friends);

		if (type == RankingType.Friends)
			_friendsTab.Show();
		else
			StartCoroutine(FillList(type));
	}

	/// <summary>
	/// The top ranks come first, then the players around the local one, who is highlighted.
	/// </summary>
	private IEnumerator FillList(RankingType type)
	{
		RankingRequest request;
		if (!_loadedRankings.TryGetValue(type, out request))
		{
			Hierarchy.EnsureGameObjectActivity(_activityIndicator, true);
			request = new RankingRequest(type);
			RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
			Hierarchy.EnsureGameObjectActivity(_activityIndicator, false);

			if (!request.WasSuccessful())
				yield break;
			_loadedRankings[type] = request;
		}

		for (int i = 0; i < request.Rankings.Length; i++)
			AddCell(i + 1, request.Rankings[i] as RankingInfo);

		BaseRankingInfo[] close = request.CloseRankings;
		if (close != null && close.Length > 0)
		{
			int playerIndex = System.Array.FindIndex(close, info => info.Id == PlayerId.CoreUserId);
			for (int i = 0; i < close.Length; i++)
				AddCell(request.MyRanking - playerIndex + i, close[i] as RankingInfo);
		}
	}

	private void AddCell(int position, RankingInfo info)
	{
		RankingCell cell = Instantiate(MapPrefabBank.Instance.rankingCell) as RankingCell;
		cell.Init(position, info, this, info.Id == PlayerId.CoreUserId);
		_scrollList.AddItem(cell.gameObject);
	}

	/// <summary>
	/// Closes the popup and moves the map to the player's castle, opening its popup when it is
	/// someone else's.
	/// </summary>
	public void FocusCastle(RankingInfo info)
	{
		ClosePopup();
		if (info.Id == PlayerId.CoreUserId)
		{
			MapController.Instance.FocusCastle();
		}
		else
		{
			AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Ranking);
			WorldMapHUD.Instance.OnFocusEnemyCastle(info.Id, info.CastlePosition, null);
		}
	}

	private void ClosePopup()
	{
		_friendsTab.Hide();
		PopupManager.UnregisterPopup(this);
		gameObject.SetActiveRecursively(false);
	}
}
