/// <summary>
/// Scroll carried by a loot; the field names are the JSON keys of the server response.
/// </summary>
public class SchemaScrollLoot
{
    public ScrollAsset scrollName;
    public ScrollType rarity;
}
