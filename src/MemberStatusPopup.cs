/*
 * Popup for one guild member that shows their position, name and role, with buttons to focus their
 * castle, leave the guild, promote, demote or remove them. Init stores the member and shows the
 * popup. Refresh rereads the member's role from CacheGuild and enables the buttons according to
 * the viewer's own role. Each server action runs as a coroutine that sets _isBusy and refreshes so
 * the action buttons are disabled. It then waits on the GuildManager request, clears the flag, and
 * either reports a failure or raises EventClosePopup or EventQuitGuild.
 */
using UnityEngine;
using System.Collections;


public class MemberStatusPopup : MonoBehaviour
{
	public SpriteText			_positionLabel;
	public SpriteText			_honorLabel;
	public SpriteText			_nameLabel;
	public GameObject			_currentRoleIcon;
	public UIButton				_checkButton;
	public UIButton				_quitButton;

	public UIButton				_upButton;
	public UIButton				_downButton;

	public PackedSprite			_roleIcon;
	public SpriteText			_roleLabel;

	public UIButton				_removeButton;
	public UIButton				_closeButton;

	/// <summary>
	/// Raised by the close button, after focusing the member's castle and after a successful kick;
	/// the listener decides how to hide the popup.
	/// </summary>
	public System.Action		EventClosePopup;
	/// <summary>
	/// Raised only when leaving the guild reports no failure.
	/// </summary>
	public System.Action		EventQuitGuild;

	private GuildMember			_info;
	private GuildMemberRole		_role;
	/// <summary>
	/// Set while a guild request coroutine is waiting. Every button handler checks it so a second
	/// request cannot start, and Refresh uses it to disable the action buttons.
	/// </summary>
	private bool _isBusy;

	/// <summary>
	/// Buttons find their handlers by method name, so renaming any On...Button method breaks its
	/// button.
	/// </summary>
	private void Awake()
	{
		_closeButton.scriptWithMethodToInvoke = this;
		_closeButton.methodToInvoke = "OnCloseButton";

		_quitButton.scriptWithMethodToInvoke = this;
		_quitButton.methodToInvoke = "OnQuitButton";

		_checkButton.scriptWithMethodToInvoke = this;
		_checkButton.methodToInvoke = "OnCheckButton";

		_upButton.scriptWithMethodToInvoke = this;
		_upButton.methodToInvoke = "OnPromoteButton";
		
		_downButton.scriptWithMethodToInvoke = this;
		_downButton.methodToInvoke = "OnDemoteButton";

		_removeButton.scriptWithMethodToInvoke = this;
		_removeButton.methodToInvoke = "OnRemoveButton";

		_isBusy = false;
	}

	private void OnCloseButton()
	{
		if(IsBusy() == false &&
		   EventClosePopup != null)
		{
			EventClosePopup();
		}
	}

	private void OnQuitButton()
	{
		if(IsBusy() == false)
		{
			StartCoroutine(LeaveGuild());
		}
	}

	private IEnumerator LeaveGuild()
	{
		_isBusy = true;
		Refresh();

		Coroutine<bool> failure = GuildManager.Instance.WaiverGuild();
		
		yield return failure.coroutine;
		_isBusy = false;
		
		// failure.Value false means the request succeeded, so only then are listeners told the
		// player left.
		if(failure.Value == false && EventQuitGuild != null)
		{
			EventQuitGuild();
		}
	}
	
	private void OnCheckButton()
	{
		if(IsBusy() == false)
		{
			// Focuses the world map on the member's castle coordinates, then asks for the popup to
			// close.
			WorldMapHUD.Instance.OnFocusEnemyCastle(_info.playerId, new IntVector2(_info.x, _info.y));

			if(EventClosePopup != null)
			{
				EventClosePopup();
			}
		}
	}
	
	private void OnPromoteButton()
	{
		if(IsBusy() == false)
		{
			StartCoroutine(PromoteMember());
		}
	}

	private IEnumerator PromoteMember()
	{
		_isBusy = true;
		Refresh();

		// true requests a promotion; DemoteMember passes false to the same call.
		Coroutine<PromoteMemberGuildRequest.FailureReason> failure = GuildManager.Instance.PromoteOrDemotePlayer(_info.playerId, true);
		
		yield return failure.coroutine;
		_isBusy = false;
		// Refresh runs before any feedback so the role and buttons show the cached state after the
		// request.
		Refresh();

		// Only the guardian cap and the Unknown reason show a message; other values show nothing.
		if(failure.Value == PromoteMemberGuildRequest.FailureReason.MaxNumberOfGuardiansReached)
		{
			ShowErrorFeedback("Maximum number of Guardians reached");
		}
		else if(failure.Value == PromoteMemberGuildRequest.FailureReason.Unknown)
		{
			ShowErrorFeedback("Can't promote player");
		}
	}

	private void OnDemoteButton()
	{
		if(IsBusy() == false)
		{
			StartCoroutine(DemoteMember());
		}
	}
	
	private IEnumerator DemoteMember()
	{
		_isBusy = true;
		Refresh();
		
		Coroutine<PromoteMemberGuildRequest.FailureReason> failure = GuildManager.Instance.PromoteOrDemotePlayer(_info.playerId, false);
		
		yield return failure.coroutine;
		_isBusy = false;
		Refresh();

		if(failure.Value == PromoteMemberGuildRequest.FailureReason.Unknown)
		{
			ShowErrorFeedback("Can't demote player");
		}
	}
	
	private void OnRemoveButton()
	{
		if(IsBusy() == false)
		{
			StartCoroutine(KickMember());
		}
	}
	
	private IEnumerator KickMember()
	{
		_isBusy = true;
		Refresh();
		
		Coroutine<KickPlayerGuildRequest.FailureReason> failure = GuildManager.Instance.KickPlayerFromGuild(_info.playerId);
		
		yield return failure.coroutine;
		_isBusy = false;
		Refresh();

		// A successful kick closes the popup. Only the Unknown reason shows an error, and other
		// values show nothing.
		if(failure.Value == KickPlayerGuildRequest.FailureReason.NoFailure)
		{
			if(EventClosePopup != null)
			{
				EventClosePopup();
			}
		}
		else if(failure.Value == KickPlayerGuildRequest.FailureReason.Unknown)
		{
			ShowErrorFeedback("Can't remove player");
		}
	}

	private void ShowErrorFeedback(string errorFeedback)
	{
		// Red floating label placed slightly in front of the popup (Vector3.back) and moving
		// upward, put on the popup's layer.
		FeedbackLabel feedback = FeedbackLabelUtil.CreateNewMapLabel(1.0f);
		feedback.Setup(Color.red,errorFeedback, null, transform.position + Vector3.back, Vector3.up * 0.3f);
		feedback.gameObject.layer = this.gameObject.layer;
	}
	
	public void Init(GuildMember member, int position)
	{
		_info = member;

		_positionLabel.Text = position.ToString();
		// Honor is always shown as "???"; member.honor is not used here.
		_honorLabel.Text = "???";
		_nameLabel.Text = member.username;
		
		Show();
	}
	
	public void Show()
	{
		this.gameObject.SetActiveRecursively(true);
		Refresh();
	}

	private void Refresh()
	{
		// The role comes from the viewer's cached guild rather than from the GuildMember, so it
		// picks up changes made by promote or demote.
		_role = CacheGuild.PlayerGuild.GetRoleFromPlayerId(_info.playerId);

		// isOwner means the popup shows the viewing player: they get Quit instead of Check, and
		// CanPromote, CanDemote and CanKick all return false for them.
		bool isOwner = (_info.playerId == PlayerId.CoreUserId);

		_checkButton.gameObject.SetActiveRecursively(!isOwner);
		_quitButton.gameObject.SetActiveRecursively(isOwner);

		SetRole(_role);

		// While busy, all three action buttons are disabled regardless of permissions.
		if(IsBusy() == false)
		{
			_upButton.controlIsEnabled = CanPromote();
			_downButton.controlIsEnabled = CanDemote();
			_removeButton.controlIsEnabled = CanKick();
		}
		else
		{
			_upButton.controlIsEnabled = false;
			_downButton.controlIsEnabled = false;
			_removeButton.controlIsEnabled = false;
		}
	}
	
	public void Hide()
	{
		this.gameObject.SetActiveRecursively(false);
	}

	private void SetRole(GuildMemberRole role)
	{
		// Roles other than these three, such as Invalid, leave the icon and label unchanged.
		switch(_role)
		{
		case GuildMemberRole.Leader:
			_roleIcon.SetFrame("Leader");
			_roleLabel.Text = "Leader";
			break;
			
		case GuildMemberRole.Guardian:
			_roleIcon.SetFrame("Guard");
			_roleLabel.Text = "Guardian";
			break;
			
		case GuildMemberRole.Ordinary:
			_roleIcon.SetFrame("Ordinary");
			_roleLabel.Text = "Ordinary";
			break;
		}
	}

	/// <summary>
	/// Leaders may promote anyone else, and Ordinary or Invalid viewers never can. Any other viewer
	/// role may promote only an Ordinary target. Example: a Guardian viewing an Ordinary member
	/// gets true, but viewing another Guardian gets false.
	/// </summary>
	private bool CanPromote()
	{
		if(_info.playerId == PlayerId.CoreUserId)
		{
			return false;
		}

		if(CacheGuild.PlayerRoleInGuild == GuildMemberRole.Leader)
		{
			return true;
		}
		else if(CacheGuild.PlayerRoleInGuild == GuildMemberRole.Ordinary ||
		        CacheGuild.PlayerRoleInGuild == GuildMemberRole.Invalid)
		{
			return false;
		}
		else
		{
			return (_role == GuildMemberRole.Ordinary);
		}
	}

	/// <summary>
	/// Only a Leader viewer can demote, and only a target that is not Ordinary and not themselves.
	/// </summary>
	private bool CanDemote()
	{
		if(_info.playerId == PlayerId.CoreUserId)
		{
			return false;
		}

		if(_role == GuildMemberRole.Ordinary)
		{
			return false;
		}
		
		return (CacheGuild.PlayerRoleInGuild == GuildMemberRole.Leader);
	}

	/// <summary>
	/// Same permission rules as CanPromote, so a Guardian may remove only Ordinary members.
	/// </summary>
	private bool CanKick()
	{
		if(_info.playerId == PlayerId.CoreUserId)
		{
			return false;
		}
		
		if(CacheGuild.PlayerRoleInGuild == GuildMemberRole.Leader)
		{
			return true;
		}
		else if(CacheGuild.PlayerRoleInGuild == GuildMemberRole.Ordinary ||
		        CacheGuild.PlayerRoleInGuild == GuildMemberRole.Invalid)
		{
			return false;
		}
		else
		{
			return (_role == GuildMemberRole.Ordinary);
		}
	}

	private bool IsBusy()
	{
		return _isBusy;
	}
}
