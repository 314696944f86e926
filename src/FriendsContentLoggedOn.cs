/*
 * Content shown when the player is logged in to Facebook. It lists friends ranked by honor in a
 * pooled scroll list and can open an invite popup. Init wires the button and the fill callback,
 * then starts a coroutine. That coroutine reloads friends from Facebook only when the invitation
 * cache is dirty, clears the tab's busy flag and copies the cached friends into the list. Opening
 * the invite popup hides the list, and closing it rebuilds the list from the same array.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class FriendsContentLoggedOn : FriendsContent
{
	public UIPoolScrollList _scrollList;
	public UIButton _inviteFriendsButton;
	public GameObject _inviteFriendsPopupPrefab;
	
	private RankingInfo[] _friendsInfo;

	public override void Init(FriendsRankingTab friendsContentController)
	{
		base.Init(friendsContentController);
		
		_inviteFriendsButton.scriptWithMethodToInvoke = this;
		_inviteFriendsButton.methodToInvoke = "OnInviteFriendsButton";
		_scrollList.EventFillData = OnFillContentData;
		
		Hierarchy.EnsureGameObjectActivity(_friendsContentController.RankingPopup._defaultHeaderContainer.gameObject, true);
		StartCoroutine (LoadFriends());
	}
	
	private IEnumerator LoadFriends()
	{
		if (CacheInvitationRewards.IsDirty)
		{
			yield return StartCoroutine(FBManager.Instance.LoadFacebookFriends());
		}
		
		// The tab set busy before creating this content, so the activity indicator stays on until
		// friends are available.
		_friendsContentController.SetBusy(false);
		
		_friendsInfo = CacheInvitationRewards.FriendsInfo;
		
		UpdateScrollList();
	}

	#region Scroll List
	private void OnFillContentData(IUIListObject itemObject, int itemIndex)
	{
		RankingCell cell = ((IUIObject)itemObject).gameObject.GetComponent<RankingCell>();
		
		if (itemIndex < _friendsInfo.Length)
		{
			// Ranks are one-based, so item 0 shows rank 1.
			cell.Init(itemIndex + 1, _friendsInfo[itemIndex], _friendsContentController.RankingPopup, false);
		}
	}

	private void UpdateScrollList()
	{
		SortFriendList();
		// The list is rebuilt only when there is at least one friend; otherwise it is left as it
		// is.
		if (_friendsInfo != null && _friendsInfo.Length > 0) 
		{
			_scrollList.ClearList(true);
			Hierarchy.EnsureGameObjectActivity(_scrollList, true);
			_scrollList.Init(_friendsInfo.Length);
			_scrollList.RefreshListItems();
		}
	}
	
	private void SortFriendList()
	{
		//order by honor lambda expression
		if(_friendsInfo != null && _friendsInfo.Length > 1)
		{
			// Duplicate entries with the same Id are dropped, keeping the first one, and the rest
			// are sorted by descending honor. For example, honors 50, 80, 50 with distinct Ids
			// become 80, 50, 50.
			_friendsInfo = _friendsInfo.Distinct(new PlayerComparer()).OrderByDescending(info => info.Honor).ToArray();
		}
	}

	#endregion

	private void OnInviteFriendsButton()
	{
		_scrollList.ClearList(true);
		// The list is emptied and hidden while the popup is open; OnCloseInviteDialog fills it
		// again.
		Hierarchy.EnsureGameObjectActivity(_scrollList, false);
		
		GameObject go = (GameObject)Instantiate(_inviteFriendsPopupPrefab);
		go.transform.parent = _friendsContentController.RankingPopup.transform;
		InviteFriendsPopup invitePopup = go.GetComponent<InviteFriendsPopup>();
		invitePopup.Init(OnCloseInviteDialog);
		
		InOutAnimation popupAnimation = go.GetComponent<InOutAnimation>();
		popupAnimation.PlayInAnimation(0.0f);
	}
	
	private void OnCloseInviteDialog()
	{
		UpdateScrollList();
	}

	private class PlayerComparer : IEqualityComparer<RankingInfo>
	{
		public bool Equals(RankingInfo x, RankingInfo y)
		{
			return x.Id == y.Id;
		}

		public int GetHashCode(RankingInfo info)
		{
			// A null Id hashes to 0.
			object id = info.Id;
			return id == null ? 0 : id.GetHashCode();
		}
	}
}
