/// <summary>
/// Pairs a level with a StatSet and per-element weaknesses; only the parameterless constructor
/// allocates the weaknesses (five slots).
/// </summary>
public class CharStats
{
    public int level;
    public StatSet statSet;
    public float[] elementWeakness;
    
    public CharStats()
    {
        this.level = 0;
        this.statSet = new StatSet();
        this.elementWeakness = new float[5];
    }

    public CharStats(int level, StatSet statSet)
    {
        this.level = level;
        this.statSet = statSet;
        this.elementWeakness = null;
    }
}
