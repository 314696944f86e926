/*
 * Shows one guild member row: position, honor, name, level and role icon. A check or info button
 * passes the member and a button position to a callback. Init fills the labels and then applies
 * the same button visibility as OnEnable, which hides both buttons for an empty row or for the
 * local player. Otherwise the info button appears only for non-visitors whose guild role ranks
 * above the member's, and the check button takes its place in all other cases.
 */
using System;
using UnityEngine;

public class GuildMemberContent : MonoBehaviour
{
    public SpriteText _positionLabel;
    public SpriteText _playerHonorLabel;
    public SpriteText _playerNameLabel;
    public SpriteText _playerLevelLabel;
    public GuildCrest _playerRoleIcon;
    public UIButton _checkButton;
    public UIButton _infoButton;
    public GameObject _normalInfo;
    protected Action<GuildMember, Vector3> EventPlayerChecked;

    public GuildMember Info { get; protected set; }

    private bool _isVisitor;

    /// <summary>
    /// Both buttons call OnCheckClick by its method name, so renaming that method breaks the
    /// wiring.
    /// </summary>
    private void Awake()
    {
        _checkButton.scriptWithMethodToInvoke = this;
        _checkButton.methodToInvoke = "OnCheckClick";

        _infoButton.scriptWithMethodToInvoke = this;
        _infoButton.methodToInvoke = "OnCheckClick";
    }

    void Start()
    {
        OnEnable();
    }

    public void OnEnable()
    {
        _normalInfo.SetActiveRecursively(Info != null);

        bool showCheckBuyOnly = (Info != null) && (PlayerId.CoreUserId != Info.playerId);

        if (!showCheckBuyOnly)
        {
            _infoButton.gameObject.SetActiveRecursively(false);
            _checkButton.gameObject.SetActiveRecursively(false);

            return;
        }

        // Roles are compared by their ordered values. The viewer's role must be strictly higher
        // than the member's.
        bool showInfoButton = (!_isVisitor) && (CacheGuild.PlayerRoleInGuild > Info.Role);

        _infoButton.gameObject.SetActiveRecursively(showInfoButton);
        _checkButton.gameObject.SetActiveRecursively(!showInfoButton);
    }

    public void Init(Action<GuildMember, Vector3> eventPlayerChecked, GuildMember info, int listPosition, bool isVisitor, CrestDescription guildCrest)
    {
        EventPlayerChecked = eventPlayerChecked;
        Info = info;
        _isVisitor = isVisitor;

        // A position of 0 or below leaves the label blank; a position of 3 shows "3.".
        if (listPosition > 0)
        {
            _positionLabel.Text = listPosition.ToString() + ".";
        }
        else
        {
            _positionLabel.Text = string.Empty;
        }

        if (info != null)
        {
            _playerHonorLabel.Text = info.honor.ToString();
            _playerNameLabel.Text = info.username;
            // A level of 0 or below is shown as "-".
            _playerLevelLabel.Text = info.level > 0 ? info.level.ToString() : "-";

            _playerRoleIcon.Setup(guildCrest);
            _playerRoleIcon.SetGuildRole(info.Role);
        }

        if (!_isVisitor)
        {
            _checkButton.Text = "VISIT";
        }
        else
        {
            _checkButton.Text = "CHECK";
        }

        OnEnable();
    }

    /// <summary>
    /// Passes the check button's position even when the click came from the info button, because
    /// both buttons call this method.
    /// </summary>
    private void OnCheckClick()
    {
        if (EventPlayerChecked != null)
        {
            EventPlayerChecked(Info, _checkButton.transform.position);
        }
    }
}
