/*
 * Shows or hides this badge to match whether an invitation reward is available. The flag is read
 * at Awake and then updated from cache notifications. The badge changes its own activity only
 * while its parent is active, and it applies the stored flag again when enabled.
 */
using UnityEngine;

public class FriendsCounterNotification : MonoBehaviour
{
	private bool _isRewardAvailable;
	
	private void Awake()
	{
		_isRewardAvailable = CacheInvitationRewards.IsRewardAvailable;
		CacheInvitationRewards.AddNotificationListener(OnUpdateNotifications);
	}
	
	private void OnEnable()
	{
		OnUpdateNotifications(_isRewardAvailable);
	}
	
	private void OnDestroy()
	{
		CacheInvitationRewards.RemoveNotificationListener(OnUpdateNotifications);
	}
	
	private void OnUpdateNotifications(bool isAvailable)
	{
		_isRewardAvailable = isAvailable;
		if (base.transform.parent.gameObject.active)
		{
			Hierarchy.EnsureGameObjectActivity(this,isAvailable);
		}
	}
}
