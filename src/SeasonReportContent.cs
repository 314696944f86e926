/*
 * Displays one member's row in a guild season report: the size of the change in honor, level and
 * gifts with direction arrows, plus the member's name. Both buttons call OnCheckClick, which
 * passes the member and the check button's position to the callback given to Init. OnEnable shows
 * at most one button, based on who the row is for and the roles of the player and the member.
 */
using System;
using UnityEngine;

public class SeasonReportContent : MonoBehaviour
{
	public SpriteText _giftsLabel;
	public SpriteText _honorLabel;
	public SpriteText _nameLabel;
	public SpriteText _levelLabel;
	public UIButton _checkButton;
	public UIButton _infoButton;
	
	public ArrowValue _honorArrows;
	public ArrowValue _levelArrows;
	public ArrowValue _giftArrows;
	
	private Action<GuildMember, Vector3> EventPlayerChecked;
	private GuildMember _member;
	
	private void Awake()
	{
		_checkButton.scriptWithMethodToInvoke = this;
		_checkButton.methodToInvoke = "OnCheckClick";
		_infoButton.scriptWithMethodToInvoke = this;
		_infoButton.methodToInvoke = "OnCheckClick";
	}

	private void OnEnable()
	{
		// isTheUser is true only when a member is set and its playerId differs from the core
		// user's. With no member, or on the player's own row, both buttons are hidden.
		bool isTheUser = _member != null && PlayerId.CoreUserId != _member.playerId;
		if (!isTheUser) {
			_infoButton.gameObject.SetActiveRecursively(false);
			_checkButton.gameObject.SetActiveRecursively(false);
			return;
		}
		
		// The info button shows when the player's guild role is greater than the member's, and the
		// check button shows otherwise, so exactly one is visible.
		_infoButton.gameObject.SetActiveRecursively(CacheGuild.PlayerRoleInGuild > _member.Role);
		_checkButton.gameObject.SetActiveRecursively(CacheGuild.PlayerRoleInGuild <= _member.Role);
	}
	
	public void Init(MemberSeasonReport memberInfo, GuildMember member,
					 Action<GuildMember, Vector3> eventPlayerChecked)
	{
		EventPlayerChecked = eventPlayerChecked;
		_member = member;
		if (memberInfo != null) {
			// honor
			_honorLabel.Text = Mathf.Abs(memberInfo.HonorDelta).ToString();
			_honorArrows.SetArrow(memberInfo.HonorDelta);
			
			// levels
			_levelLabel.Text = Mathf.Abs(memberInfo.LevelDelta).ToString();
			_levelArrows.SetUpArrow(memberInfo.LevelDelta);
			
			// gifts
			_giftsLabel.Text = Mathf.Abs(memberInfo.GiftsDelta).ToString();
			_giftArrows.SetUpArrow(memberInfo.GiftsDelta);
			
			// name
			_nameLabel.Text = memberInfo.player.username;
		} else {
			// A member with no season record shows its own name and no change, not a recycled
			// row's.
			_nameLabel.Text = member.username;
			_honorLabel.Text = _levelLabel.Text = _giftsLabel.Text = "0";
			_honorArrows.SetArrow(0);
			_levelArrows.SetUpArrow(0);
			_giftArrows.SetUpArrow(0);
		}
		
		// Re-runs the button visibility now that the member is known, since OnEnable may already
		// have run with no member.
		OnEnable();
	}
	
	private void OnCheckClick()
	{
		if (EventPlayerChecked != null) {
			// The check button's position is sent even when the click came from the info button.
			EventPlayerChecked(_member, _checkButton.transform.position);
		}
	}
}
