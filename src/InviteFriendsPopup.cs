/*
 * Popup that lists invitable Facebook friends in rows of four, with checkboxes and an invite
 * button. Init takes the friend list from FBManager and sizes the pooled scroll list to the number
 * of rows. The list's fill callback then hands out friends in order. Invite collects the Ids of
 * checked friends and sends one request. When the Facebook dialog closes, the popup plays its out
 * animation, runs the caller's close action and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteFriendsPopup : MonoBehaviour
{
	private const int FRIENDS_PER_ROW = 4;

	public string _inviteMessage = "Join me in a quest to conquer the Realm!";
	
	public UIButton _closeButton;
	public UIButton _inviteButton;
	public UIPoolScrollList _scrollList;
	public SpriteText _noMoreFriendsLabel;

	private int _friendIndex;
	private FacebookFriendInfo[] _friendsInfo;
	private List<FriendContainer> _friendsContainer;
	private int _invitationsCount;
	private System.Action _onCloseAction;
	
	private void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, false, true);
	}
	
	private void OnDestroy ()
	{
		PopupManager.UnregisterPopup(this);
		FBManager.Instance.EventCloseDialog -= OnCloseInviteDialog;
	}
	
	public void Init(System.Action onCloseAction = null)
	{
		_onCloseAction = onCloseAction;
		
		// The friend cursor is reset here because each fill callback advances it.
		_friendIndex = 0;
		_invitationsCount = 0;
		_closeButton.scriptWithMethodToInvoke = this;
		_closeButton.methodToInvoke = "OnCloseButton";
		_inviteButton.scriptWithMethodToInvoke = this;
		_inviteButton.methodToInvoke = "OnInviteButton";
		// This is paired with the removal in OnDestroy, so a destroyed popup no longer receives
		// dialog-close events.
		FBManager.Instance.EventCloseDialog += OnCloseInviteDialog;
		
		_scrollList.EventFillData = this.OnFillContentData;
		
		//Activate noMoreFriendsText if FBManager has currently no invitable friends or the list is just empty
		bool hasFriends = FBManager.Instance.InvitableFriends != null
							&& FBManager.Instance.InvitableFriends.Count > 0;
		_inviteButton.controlIsEnabled = hasFriends;
		Hierarchy.EnsureGameObjectActivity(_noMoreFriendsLabel, !hasFriends);
		if (hasFriends) 
		{
			_friendsInfo = FBManager.Instance.InvitableFriends.ToArray();
			UpdateScrollList();
		}
	}
		
	#region Scroll List
	private void UpdateScrollList()
	{
		int friendsCount = _friendsInfo.Length;
		if (friendsCount > 0) 
		{
			_friendsContainer = new List<FriendContainer>();

			// The row count rounds up: 10 friends give 2 full rows plus 1 for the remaining 2, so
			// 3 items.
			int totalRequestedItems = friendsCount/FRIENDS_PER_ROW 
										+ ((friendsCount % FRIENDS_PER_ROW != 0)?1:0);

			_scrollList.ClearList(true);
			_scrollList.Init(totalRequestedItems);
			_scrollList.RefreshListItems();
		}
	}
	
	private void OnFillContentData(IUIListObject itemObject, int itemIndex)
	{
		List<FacebookFriendInfo> friendsInRow = new List<FacebookFriendInfo>();
		FacebookFriendInfo friendInfo = null;
		
		// Friends are taken from a shared cursor rather than from itemIndex, so rows are filled in
		// the order the list asks for them. With 10 friends, the third call gets the last 2.
		for (int i = 0; i < FRIENDS_PER_ROW && _friendIndex < _friendsInfo.Length; i++) 
		{
			friendInfo = _friendsInfo[_friendIndex];
			friendsInRow.Add(friendInfo);
			_friendIndex++;
		}
		
		FriendsColumnContainer column = ((IUIObject)itemObject).gameObject.GetComponent<FriendsColumnContainer>();
		
		_friendsContainer.AddRange(column.Setup(friendsInRow));
	}
	#endregion

	private void OnInviteButton()
	{
		if (_friendsInfo == null)
		{
			return;
		}
		List<string> selectedFriends = new List<string>();
		for (int i = 0; i < _friendsInfo.Length; i++)
		{
			// Containers are added row by row in the same order as _friendsInfo, so index i in
			// both refers to the same friend.
			if (_friendsContainer[i].IsChecked)
			{
				selectedFriends.Add(_friendsInfo[i].id);
				++_invitationsCount;
			}
		}
		if (_invitationsCount > 0) 
		{
			FBManager.Instance.InviteFriends(selectedFriends, _inviteMessage);
		}
	}

	private void OnCloseButton()
	{
		InOutAnimation popupAnimation = base.GetComponent<InOutAnimation>();
		// Destruction waits for the out animation, and the close action runs just before the
		// object is destroyed.
		popupAnimation.EventOutAnimationFinished = OnOutAnimationFinished;
		popupAnimation.PlayOutAnimation(0.0f);
	}
	
	private void OnOutAnimationFinished()
	{
		if (_onCloseAction != null)
		{
			_onCloseAction();
		}
		Destroy(base.gameObject);
	}
	//This is called after invite friend dialog is closed. It can be caused either by pressing
	//the cancel button or after sending the invitation.
	private void OnCloseInviteDialog(string error)
	{
		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogWarning("[FACEBOOK] Error on closing invite dialog: " + error);
		}
		OnCloseButton();
	}
}
