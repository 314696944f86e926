/*
 * Shows the number of pending guild invites as a badge. It refreshes once in Awake and again on
 * every GuildManager change event, and unsubscribes on destroy.
 */
using UnityEngine;

public class GuildInviteCounter : MonoBehaviour
{
	public SpriteText _countLabel;

	private void Awake()
	{
		OnInviteCountChanged();

		GuildManager.Instance.OnGuildInviteCountChanged += OnInviteCountChanged;
	}

	private void OnDestroy()
	{
		if(GuildManager.Instance != null)
		{
			GuildManager.Instance.OnGuildInviteCountChanged -= OnInviteCountChanged;
		}
	}

	private void OnInviteCountChanged()
	{
		int invites = CacheGuild.InviteCount;

		if( invites > 9 )
		{
			gameObject.SetActiveRecursively(true);
			_countLabel.Text = "+9";
		}
		else if ( invites <= 0 )
		{
			// The object stays subscribed while inactive, so a later count change can reactivate
			// it.
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			gameObject.SetActiveRecursively(true);
			_countLabel.Text = invites.ToString();
		}
	}
}
