/// <summary>
/// Maps each CachePeaceTreaties.PeaceTreatyType to one of four SchemaPeaceTreaty fields; any other
/// value gives null.
/// </summary>
public class SchemaTBTablePeaceTreaty {
    public SchemaPeaceTreaty peaceTreaty1;
    public SchemaPeaceTreaty peaceTreaty2;
    public SchemaPeaceTreaty peaceTreaty3;
    public SchemaPeaceTreaty peaceTreatyDefeat;

    public SchemaPeaceTreaty GetPeaceTreaty(CachePeaceTreaties.PeaceTreatyType type)
    {
        switch (type)
        {
            // Short, Average and Long map to peaceTreaty1, 2 and 3, in that order.
            case CachePeaceTreaties.PeaceTreatyType.Short: return peaceTreaty1;
            case CachePeaceTreaties.PeaceTreatyType.Average: return peaceTreaty2;
            case CachePeaceTreaties.PeaceTreatyType.Long: return peaceTreaty3;
            case CachePeaceTreaties.PeaceTreatyType.Defeated: return peaceTreatyDefeat;
            default: return null;
        }
    }
}

public class SchemaPeaceTreaty
{
    /// <summary>
    /// Every value but the gold cost is a whole number of hours.
    /// </summary>
    public int timeInHours;
    public int cooldownInHours;
    public int costInGold;
    public int defeatWithinInHours;
}
