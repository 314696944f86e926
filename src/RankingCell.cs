using UnityEngine;

/// <summary>
/// One row of a ranking: position, name, honor, and a player's level and title or a guild's vault
/// level; tapping a player's row goes to the player's castle on the map.
/// </summary>
public class RankingCell : MonoBehaviour
{
	public SpriteText _positionLabel;
	public SpriteText _nameLabel;
	public SpriteText _honorLabel;
	public SpriteText _levelLabel;
	public Transform _titleIconAnchor;
	public GameObject _highlight;
	public UIButton _button;

	private BaseRankingInfo _info;
	private RankingPopup _popup;
	private GameObject _titleIcon;

	/// <summary>
	/// Pooled cells are initialised again and again, so the previous title icon is dropped first.
	/// </summary>
	public void Init(int position, BaseRankingInfo info, RankingPopup popup, bool highlight)
	{
		RankingInfo player = info as RankingInfo;
		_info = info;
		_popup = popup;

		_positionLabel.Text = position.ToString();
		_nameLabel.Text = info.Name;
		_honorLabel.Text = NumberUtil.NumberToApproximateString(info.Honor);
		_levelLabel.Text = (player != null ? player.Level : ((GuildRankingInfo)info).VaultLevel).ToString();
		Hierarchy.EnsureGameObjectActivity(_highlight, highlight);

		if (_titleIcon != null)
			Destroy(_titleIcon);
		_titleIcon = player == null ? null : MapPrefabBank.Instance.rankingIconsPrefabBank.CreateIcon(player.Title);
		if (_titleIcon != null)
			Hierarchy.ParentToAndResetLocals(_titleIcon.transform, _titleIconAnchor);

		_button.scriptWithMethodToInvoke = this;
		_button.methodToInvoke = "OnCellClick";
	}

	private void OnCellClick()
	{
		if (_info is RankingInfo)
			_popup.FocusCastle((RankingInfo)_info);
	}
}
