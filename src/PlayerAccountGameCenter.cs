/*
 * Fills the account panel's platform entry with the stored Play Services name, or "Not connected"
 * when that name is null or empty. It always labels the entry "PlayServices" and shows the Play
 * Services icon in place of the Game Center one.
 */
using UnityEngine;

public class PlayerAccountGameCenter : MonoBehaviour
{
    public SpriteText _gameCenterLabel;
    public SpriteText _gameCenterUsernameLabel;
    public PackedSprite _gameCenterIcon;
    public PackedSprite _playServicesIcon;

    private void Awake()
    {
        // Null and empty names both fall through to "Not connected".
        if (!string.IsNullOrEmpty(CacheTeamInfo.GetPlayServicesName()))
        {
            _gameCenterUsernameLabel.Text = StringUtil.RemoveAccents(CacheTeamInfo.GetPlayServicesName());
        }
        else
        {
            _gameCenterUsernameLabel.Text = "Not connected";
        }

        // Android only
        _gameCenterLabel.Text = "PlayServices";
        _gameCenterIcon.renderer.enabled = false;
        _playServicesIcon.renderer.enabled = true;
    }
}
