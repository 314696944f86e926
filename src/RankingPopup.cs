using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rankings of the world map: players by honor (global, regional and friends tabs), guilds by their
/// season honor, and the hall of fame of the past seasons' winners. The popup is made once and shown
/// again by Init; the ranking results are kept until ResetInfo, at login.
/// </summary>
public class RankingPopup : MonoBehaviour
{
	public UIScrollList _scrollList;
	public UIButton _closeButton;
	public UIButton _globalTabButton;
	public UIButton _regionalTabButton;
	public UIButton _friendsTabButton;
	public UIButton _guildsTabButton;
	public UIButton _hallOfFameTabButton;
	public FriendsRankingTab _friendsTab;
	public HallOfFameTab _hallOfFameTab;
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
		SetButton(_guildsTabButton, "ShowGuilds");
		SetButton(_hallOfFameTabButton, "ShowHallOfFame");
		_friendsTab.Init(this, _activityIndicator);
		_hallOfFameTab.Init(CheckGuild);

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

	private void ShowGuilds()
	{
		ShowTab(RankingType.Guilds);
	}

	private void ShowHallOfFame()
	{
		ShowTab(RankingType.HallOfFame);
	}

	private void ShowTab(RankingType type)
	{
		StopAllCoroutines();
		_friendsTab.Hide();
		_hallOfFameTab.Hide();
		_scrollList.ClearList(true);
		Hierarchy.EnsureGameObjectActivity(_activityIndicator, false);
		Hierarchy.EnsureGameObjectActivity(_lineSeparator, true);
		Hierarchy.EnsureGameObjectActivity(_defaultHeaderContainer.gameObject, type != RankingType.Friends && type != RankingType.HallOfFame);

		if (type == RankingType.Friends)
			_friendsTab.Show();
		else if (type == RankingType.HallOfFame)
			_hallOfFameTab.Show();
		else
			StartCoroutine(FillList(type));
	}

	/// <summary>
	/// The top ranks come first, then the players around the local one; the player, or the player's
	/// guild, is highlighted.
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
			AddCell(i + 1, request.Rankings[i]);

		BaseRankingInfo[] close = request.CloseRankings;
		if (close != null && close.Length > 0)
		{
			int playerIndex = System.Array.FindIndex(close, info => info.Id == PlayerId.CoreUserId);
			// Those among the top ranks are listed there already.
			for (int i = 0; i < close.Length; i++)
			{
				int position = request.MyRanking - playerIndex + i;
				if (position > request.Rankings.Length)
					AddCell(position, close[i]);
			}
		}
	}

	private void AddCell(int position, BaseRankingInfo info)
	{
		RankingCell cell = Instantiate(MapPrefabBank.Instance.rankingCell) as RankingCell;
		string own = info is GuildRankingInfo ? (CacheGuild.PlayerGuild == null ? null : CacheGuild.PlayerGuild.id) : PlayerId.CoreUserId;
		cell.Init(position, info, this, info.Id == own);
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

	/// <summary>
	/// A hall of fame guild opens in the guild popup, in place of this one.
	/// </summary>
	private void CheckGuild(SeasonWinnerInfo info)
	{
		ClosePopup();
		GuildPopupController popup = Instantiate(MapPrefabBank.Instance.guildPopupController) as GuildPopupController;
		popup.Init(GuildDetailedInfo.CreateFromGuildBasic(info));
	}

	private void ClosePopup()
	{
		_friendsTab.Hide();
		_hallOfFameTab.Hide();
		PopupManager.UnregisterPopup(this);
		gameObject.SetActiveRecursively(false);
	}
}
