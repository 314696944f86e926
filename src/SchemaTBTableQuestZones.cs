/// <summary>
/// Plain data for one quest zone, a radius, a level share and an order, kept in the zones array of
/// SchemaTBTableQuestZones.
/// </summary>
public class SchemaTBTableQuestZone
{
    public float radius;
    public float levelPercentage;
    public int order;
}

public class SchemaTBTableQuestZones
{
    public SchemaTBTableQuestZone[] zones;
}
