/// <summary>
/// One mission entry from the login reply; CacheMission.Init receives both the player's single
/// mission and the missions array of these. Times and expiration are kept as strings.
/// </summary>
public class SchemaMissionLogin
{
    public string _id;
    public string startedTime;
    public string endTime;
    public int leftQuantity;
    public int missionId;
    public int questLevelMin;
    public string missionType;
    public string text;
    public string objective;
    public string reward;
    public string rewardType;
    public int amount;
    public string expiration;
    public string category;
    public bool finished;
    public int quantity;
    public int missionTimeHours;
    public string craftForHero;
    public int staticId;
}
