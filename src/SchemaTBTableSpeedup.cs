public class SchemaTBTableSpeedup
{
    /// <summary>
    /// Speedup hurry time.
    /// </summary>
    public float timeInMinutes;
    /// <summary>
    /// Speedup hurry price.
    /// </summary>
    public float costInGold;

    /// <summary>
    /// Gold per second of hurried time: 30 gold over 10 minutes gives 30 / 600 = 0.05. A zero time
    /// does not throw, as the division is in float.
    /// </summary>
    public float GetHurryGoldPerSecond()
    {
        return costInGold / (60 * timeInMinutes);
    }

}
