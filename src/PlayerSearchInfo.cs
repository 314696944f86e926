/// <summary>
/// Holds one player search result: id and name default to empty strings.
/// </summary>
public class PlayerSearchInfo
{
    public string id = string.Empty;
    public string name = string.Empty;
    public int honor;
}
