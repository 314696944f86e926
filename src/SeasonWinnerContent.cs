/*
 * Lays out a panel about one season's winning guild: season number, leader, top player, honor,
 * guild name and crest. Direction decides which side the crest and the labels go on, and how the
 * labels are aligned. The check button is enabled only when the player belongs to a guild other
 * than the winner. Clicking it passes the winner info to the callback given to Init.
 */
using System;
using UnityEngine;

public class SeasonWinnerContent : MonoBehaviour
{
	public enum Direction
	{
		Left,
		Right,
	}
	
	public SpriteText _seasonTitle;
	public SpriteText _seasonLabel;
	public SpriteText _leaderTitle;
	public SpriteText _leaderLabel;
	public SpriteText _topPlayerTitle;
	public SpriteText _topPlayerLabel;
	public SpriteText _honorTitle;
	public SpriteText _honorLabel;

	public Transform _leftLabelsAnchor;
	public Transform _leftCrestAnchor;
	public Transform _rightLabelsAnchor;
	public Transform _rightCrestAnchor;
	
	public Transform _labelsContainer;
	public Transform _crestContainer;
	
	public SpriteText _guildNameLabel;
	public GuildCrest _guildCrestIcon;
	
	public UIButton _checkButton;

	private Action<SeasonWinnerInfo> EventCheckGuild;
	private SeasonWinnerInfo _info;
	
	private void Awake()
	{
		_checkButton.scriptWithMethodToInvoke = this;
		_checkButton.methodToInvoke = "OnCheckClick";
	}
	
	private void OnEnable()
	{
		// Enabled only when winner info is set, the player has a guild, and that guild's id
		// differs from the winner's.
		_checkButton.controlIsEnabled = _info != null &&
			CacheGuild.PlayerGuild != null &&
			!CacheGuild.PlayerGuild.id.Equals(_info.id);
	}
	
	public void Init(Action<SeasonWinnerInfo> eventCheckGuild, SeasonWinnerInfo winnerInfo, SeasonWinnerContent.Direction direction)
	{
		_info = winnerInfo;
		EventCheckGuild = eventCheckGuild;
		
		// Each value is padded with a space on both sides.
		_seasonLabel.Text = " " + winnerInfo.seasonNumber.ToString() + " ";
		_leaderLabel.Text = " " + winnerInfo.leaderName + " ";
		_topPlayerLabel.Text = " " + winnerInfo.topPlayerName + " ";
		_honorLabel.Text = " " + winnerInfo.honorPoints.ToString() + " ";
		
		LabelResize.SetTextAndResize(_guildNameLabel, winnerInfo.guildName);
		
		_guildCrestIcon.Setup(winnerInfo.crest);
		
		SetContentDirection(direction);
		// Re-evaluates the check button now that _info is set.
		OnEnable();
	}
	
	private void SetContentDirection(Direction direction)
	{
		// Left puts the crest at the left anchor and the labels at the right anchor, and Right
		// mirrors this.
		if (direction == Direction.Left) {
			_crestContainer.localPosition = _leftCrestAnchor.localPosition;
			_labelsContainer.localPosition = _rightLabelsAnchor.localPosition;
		} else {
			_crestContainer.localPosition = _rightCrestAnchor.localPosition;
			_labelsContainer.localPosition = _leftLabelsAnchor.localPosition;
		}
		
		SetLabelsDirection(direction);
	}
	
	/// <summary>
	/// All eight texts get the same anchor: Middle_Left for Left, Middle_Right otherwise.
	/// </summary>
	private void SetLabelsDirection(Direction direction)
	{
		SpriteText.Anchor_Pos anchorPos;
		if (direction == Direction.Left) {
			anchorPos = SpriteText.Anchor_Pos.Middle_Left;
		} else {
			anchorPos = SpriteText.Anchor_Pos.Middle_Right;
		}
		
		_seasonTitle.Anchor = anchorPos;
		_seasonLabel.Anchor = anchorPos;
		_leaderTitle.Anchor = anchorPos;
		_leaderLabel.Anchor = anchorPos;
		_topPlayerTitle.Anchor = anchorPos;
		_topPlayerLabel.Anchor = anchorPos;
		_honorTitle.Anchor = anchorPos;
		_honorLabel.Anchor = anchorPos;
	}
	
	private void OnCheckClick()
	{
		if (EventCheckGuild != null) {
			EventCheckGuild(_info);
		}
	}
}
