/*
 * Shows one player row in a player search list with honor, name and a ranking icon, plus an invite
 * button whose look depends on the player's invite status. Init stores the callback and data, then
 * runs OnEnable to apply the button visibility and status. OnEnable runs again each time the row
 * is re-enabled.
 */
using System;

using UnityEngine;

public class SearchPlayerContent : MonoBehaviour
{
    public SpriteText  _playerHonorLabel;
    public SpriteText  _playerNameLabel;
    public PackedSprite  _playerRankingIcon;
    public UIButton _checkButton;
    public GameObject _activityIndicator;
    public GameObject _invitedIcon;
    public GameObject _invalidIcon;

    public string Player_Id { get; protected set; }
    System.Action<SearchPlayerContent> EventSendInvite;

    InviteStatus _status = InviteStatus.None;

    void Awake()
    {
        _checkButton.scriptWithMethodToInvoke = this;
        _checkButton.methodToInvoke = "OnInviteClick";
        _activityIndicator.renderer.enabled = false;
    }

    void OnEnable()
    {
        // The player's own row never shows the invite button.
        if ( Player_Id == PlayerId.CoreUserId )
        {
            _checkButton.gameObject.SetActiveRecursively(false);
        }
        else
        {
            _checkButton.gameObject.SetActiveRecursively(true);
        }
        // Re-applies the stored status each time the row is enabled.
        PlayerInvited(_status);
    }

    public void Init(System.Action<SearchPlayerContent> eventSendInvite, PlayerSearchInfo info, InviteStatus status)
    {
        EventSendInvite = eventSendInvite;
        Player_Id = info.id;
        _playerHonorLabel.Text = info.honor.ToString();
        _playerNameLabel.Text = info.name;

        RankingTitles rankingTitle = CachePVP.GetTitleForHonor(info.honor);

        // The icon frame is named after the ranking title, and an Invalid title hides the icon.
        if (rankingTitle != RankingTitles.Invalid)
        {
            _playerRankingIcon.gameObject.SetActiveRecursively(true);
            _playerRankingIcon.SetFrame(rankingTitle.ToString(), 0);
        }
        else
        {
            _playerRankingIcon.gameObject.SetActiveRecursively(false);
        }

        PlayerInvited(status);

        OnEnable();
    }

    void OnInviteClick()
    {
        // Invites are sent only for players with status None who are not the local user.
        if(_status == InviteStatus.None && Player_Id != PlayerId.CoreUserId && EventSendInvite != null)
        {
            EventSendInvite(this);
        }
    }

    /// <summary>
    /// Only status None shows and enables the invite button. Invited shows the invited icon, and
    /// InAGuild shows the invalid icon. For example, with Invited the button and all its layers are
    /// hidden and disabled, the invited icon is visible and the invalid icon is hidden.
    /// </summary>
    public void PlayerInvited(InviteStatus status)
    {
        _status = status;
        _invitedIcon.renderer.enabled = status == InviteStatus.Invited;

        _checkButton.controlIsEnabled                         = status == InviteStatus.None;
        _checkButton.spriteText.renderer.enabled              = status == InviteStatus.None;
        _checkButton.renderer.enabled                         = status == InviteStatus.None;
        foreach(SpriteRoot spriteRoot in _checkButton.layers)
        {
            spriteRoot.renderer.enabled = status == InviteStatus.None;
        }

        _invalidIcon.renderer.enabled = status == InviteStatus.InAGuild;
    }

    public enum InviteStatus
    {
        Invited,
        InAGuild,
        None
    }
}
