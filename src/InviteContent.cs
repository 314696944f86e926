/*
 * One row in the invite list. Init fills in the guild's name, honor, position and crest. Accept
 * and Refuse pass the invite id, the choice and this row to the controller's ResponseInvite, but
 * only while the controller is not busy.
 */
using UnityEngine;

public class InviteContent : MonoBehaviour
{
    public GuildCrest _guildCrest;
    public SpriteText _guildName;
    public SpriteText _guildHonor;
    public SpriteText _guildRanking;
    public UIButton _acceptButton;
    public UIButton _refuseButton;

    private GuildSearchInfo _invite;
    private NoGuildPopupController _controller;

    // Use this for initialization
    void Awake()
    {
        _acceptButton.scriptWithMethodToInvoke = this;
        _acceptButton.methodToInvoke = "OnAcceptInvite";

        _refuseButton.scriptWithMethodToInvoke = this;
        _refuseButton.methodToInvoke = "OnRefuseInvite";
    }

    public void Init(GuildSearchInfo invite, NoGuildPopupController controller)
    {
        _invite = invite;
        _controller = controller;

        LabelResize.SetTextAndResize(_guildName, _invite.guildName);
        _guildHonor.Text = _invite.honorPoints.ToString();
        _guildRanking.Text = _invite.position.ToString();
        // The invite's crest must be non-null here, because it is dereferenced without a check.
        _guildCrest.Setup(_invite.crest.backIndex, _invite.crest.frontIndex, _invite.crest.colorIndex);
    }

    private void OnAcceptInvite()
    {
        // Taps are dropped while the controller is already processing, so only one response is in
        // flight at a time.
        if (!_controller.IsProcessingRequest)
        {
            _controller.ResponseInvite(_invite.id, true, this);
        }
    }

    private void OnRefuseInvite()
    {
        if (!_controller.IsProcessingRequest)
        {
            _controller.ResponseInvite(_invite.id, false, this);
        }
    }
}
