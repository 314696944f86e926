/// <summary>
/// The ranking types.
/// </summary>
public enum RankingType
{
    /// <summary>
    /// Invalid is last, after the real types.
    /// </summary>
    Global,
    Regional,
    Friends,
    Guilds,
    HallOfFame,
    Invalid
}
