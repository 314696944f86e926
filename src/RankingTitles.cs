/// <summary>
/// Rankings titles.
/// </summary>
public enum RankingTitles {
    /// <summary>
    /// Invalid is 0, so a default value reads as an error.
    /// </summary>
    Invalid, // for errors
    Warlord,
    Vanquisher,
    Conqueror,
    Besieger,
    Battlemaster,
    General
};
