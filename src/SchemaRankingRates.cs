/*
 * One player's ranking rates, with a comparison by title.
 */
using System;

public class SchemaRankingRates
{
    public float ranking;
    public string username;
    public int level;
    public float honor;
    public int x;
    public int y;
    public RankingTitles title;
    public int kFactor;

    public float Ranking
    {
        get
        {
            // A stored ranking of exactly 100 reads as 0.
            return ranking == 100 ? 0 : ranking;
        }
    }

    /// <summary>
    /// Orders ascending by the numeric value of title, ignoring every other field.
    /// </summary>
    public static int CompareRankingRates(SchemaRankingRates x, SchemaRankingRates y)
    {
        int xTitleIndex = (int)x.title;
        int yTitleIndex = (int)y.title;
        return xTitleIndex.CompareTo(yTitleIndex);
    }
}
