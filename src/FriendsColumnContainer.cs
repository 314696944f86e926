/*
 * Fills one column of the invite list. For each friend it creates a container from the prefab,
 * puts it under the anchor with the same index and sets it up, so there must be at least as many
 * anchors as friends.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsColumnContainer : MonoBehaviour
{
	public Transform[] _friendContainerAnchor;
	public GameObject _friendContainerPrefab;
	
	public List<FriendContainer> Setup(List<FacebookFriendInfo> friendsInfo)
    {
		List<FriendContainer> containers = new List<FriendContainer>();
		for (int i = 0; i < friendsInfo.Count; ++i) {
			GameObject container = (GameObject)Instantiate(_friendContainerPrefab);
			Hierarchy.ParentToAndResetLocals(container.transform, _friendContainerAnchor[i]);
			FriendContainer friend = container.GetComponent<FriendContainer>();
			friend.Setup(friendsInfo[i]);
			containers.Add(friend);
		}
		return containers;
	}
}
