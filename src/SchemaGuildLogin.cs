/// <summary>
/// Guild info plus the player's role, chat access, status and season earnings.
/// </summary>
public class SchemaGuildLogin : GuildBasicInfo
{
    public GuildMemberRole role;
    public string chatToken;
    public string chatRoomId;

    public GuildStatus guildStatus;

    public int seasonRewardTotalEarned;
}
