/*
 * Fills one row of a guild list with the guild's name, crest, level and either its honor points or
 * its position, plus an optional ranking number. Pressing the row's check button passes the stored
 * guild info to the callback given at Init.
 */
using System;

using UnityEngine;

public class SearchGuildContent : MonoBehaviour
{
    public SpriteText _rankingLabel;
    public GuildCrest _guildCrest;
    public SpriteText _guildName;
    public UIButton   _checkButton;
    public SpriteText _positionLabel;
    public SpriteText _levelLabel;

    GuildSearchInfo _info;

    System.Action<GuildSearchInfo> EventCheckGuild;

    void Awake()
    {
        _checkButton.scriptWithMethodToInvoke = this;
        // The button calls its handler by name, so renaming OnCheckClick breaks it.
        _checkButton.methodToInvoke = "OnCheckClick";
    }

    public void Init(GuildSearchInfo info, System.Action<GuildSearchInfo> eventCheckGuild, bool useValueAsHonor, int position)
    {
        EventCheckGuild = eventCheckGuild;

        if(useValueAsHonor)
            _rankingLabel.Text = info.honorPoints.ToString();
        else
            _rankingLabel.Text = info.position.ToString();
        LabelResize.SetTextAndResize(_guildName, info.guildName);
        _guildCrest.Setup(info.crest);
        // Level is optional in the row layout, so a row without a level label is allowed.
        if(_levelLabel != null)
        {
            _levelLabel.Text = info.level.ToString();
        }
        // Zero or negative positions leave the label blank.
        _positionLabel.Text = position > 0 ? position.ToString() : string.Empty;

        _info = info;
    }

    void OnCheckClick()
    {
        if(EventCheckGuild != null)
        {
            EventCheckGuild(_info);
        }
    }
}
