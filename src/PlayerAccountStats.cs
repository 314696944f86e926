using UnityEngine;

/// <summary>
/// Fills the account stats panel once in Start from cached data: level, honor, a rank title derived
/// from honor and the guild. The rank crest is shown for a real title other than General. Invalid,
/// General and anything else with no title show a blank crest background and "Not titled". The
/// guild crest is shown only when the player is in a guild.
/// </summary>
public class PlayerAccountStats : MonoBehaviour
{
    public SpriteText _levelLabel;
    public SpriteText _honorLabel;
    public SpriteText _rankLabel;
    public SpriteText _guildLabel;

    public PackedSprite _rankCrestBackground;
    public PackedSprite _rankCrest;
    public PackedSprite _guildCrestBackground;
    public GuildCrest _guildCrest;

    void Start()
    {
        _levelLabel.Text = CacheTeamInfo.GetPlayerLevel().ToString();
        _honorLabel.Text = CachePVP.GetPlayerHonor().ToString();

        // Rank
        RankingTitles rankTitle = CachePVP.GetTitleForHonor(CachePVP.GetPlayerHonor());
        // General is excluded along with Invalid, so both fall to the untitled display.
        if ((rankTitle != RankingTitles.Invalid) && (rankTitle != RankingTitles.General))
        {
            // rank crest
            _rankCrest.renderer.enabled = true;
            _rankCrestBackground.renderer.enabled = false;
            // The sprite frame is looked up by the enum's name, so each title needs a frame of the
            // same name.
            _rankCrest.SetFrame(rankTitle.ToString());

            // name
            _rankLabel.Text = rankTitle.ToString();
        }
        else
        {
            // rank crest
            _rankCrest.renderer.enabled = false;
            _rankCrestBackground.renderer.enabled = true;

            // name
            _rankLabel.Text = "Not titled";
        }

        // Guild
        if (CacheGuild.IsInGuild())
        {
            _guildLabel.Text = CacheGuild.PlayerGuild.guildName;
            _guildCrest.Setup(CacheGuild.PlayerGuild.crest);
            // A real guild crest hides the plain background; with no guild the roles swap.
            _guildCrestBackground.renderer.enabled = false;
        }
        else
        {
            _guildLabel.Text = "No guild";
            _guildCrest.Hide();
            _guildCrestBackground.renderer.enabled = true;
        }
    }
}
