/*
 * Ranking entries: a base with id, name and honor, a player entry built from a colon-separated
 * server string or from a rates schema, and a guild entry with crest and vault level. In both
 * player constructors the title is derived from honor through CachePVP.
 */
using UnityEngine;
using System;

public class BaseRankingInfo
{
	public string Id {get; set;}
    public string Name { get; set; }
    public int Honor { get; set; }
    
    public BaseRankingInfo()
    {
    }
}

public class RankingInfo : BaseRankingInfo
{
	private bool _isValid;	
	
    public RankingInfo()
    {}

    /// <summary>
    /// Needs exactly six non-empty fields split on ':'. Null or empty input, RankingType.Invalid or
    /// a bad field count returns early with IsValid false. Friends put level before honor:
    /// "a:Bob:1500.7:12:3:4" as Regional gives Honor 1500 (the cast truncates), Level 12, position
    /// (3, 4).
    /// </summary>
    public RankingInfo(string stringInfo, RankingType type)
    {
		_isValid = false; 
		if(stringInfo == null || stringInfo == string.Empty || type == RankingType.Invalid)
            return;
        
        string[] parsedResult = stringInfo.Split(':');
        if (parsedResult.Length != 6)
            return;
        
        foreach(string field in parsedResult)
        {
            if(field == string.Empty)
                return;			
        }
        
        Id = parsedResult[0];
        Name = parsedResult[1];
        if (type == RankingType.Friends)
        {
            Honor = (int)SafeFloatParse(parsedResult[3]);
            Level = SafeIntParse(parsedResult[2]);
        }
        else
        {
            Honor = (int)SafeFloatParse(parsedResult[2]);
            Level = SafeIntParse(parsedResult[3]);
        }
        
        CastlePosition = new IntVector2(SafeIntParse(parsedResult[4]), SafeIntParse(parsedResult[5]));
        Title = CachePVP.GetTitleForHonor(Honor);
		_isValid = true;
    }
    
    /// <summary>
    /// Honor is rounded to the nearest int; Id, Level and CastlePosition keep defaults and IsValid
    /// stays false.
    /// </summary>
    public RankingInfo(SchemaRankingRates schema)
    {
        Name = schema.username;
        Honor = Mathf.RoundToInt(schema.honor);
        Title = CachePVP.GetTitleForHonor(Honor);
    }

    public int Level { get; set; }
    public IntVector2 CastlePosition { get; set; }
    
    public RankingTitles Title { get; set; }
    
    public bool IsValid { get { return _isValid; } }

    public int RankingPosition { get; set; }

    /// <summary>
    /// A non-integer yields 0 with a warning, so one bad field does not stop the entry.
    /// </summary>
    public int SafeIntParse(string intValue)
    {
        try
        {
            return int.Parse(intValue);
        }
        catch (Exception ee)
        {
            Debug.LogWarning("Wrong paramater at ranking data: " + intValue + "\n" + ee.Message);
            return 0;
        }
    }

    /// <summary>
    /// Invariant culture makes '.' the decimal separator on any device locale.
    /// </summary>
    public float SafeFloatParse(string floatValue)
    {
        try
        {
            return float.Parse(floatValue, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception ee)
        {
            Debug.LogWarning("Wrong paramater at ranking data: " + floatValue + "\n" + ee.Message);
            return 0.0f;
        }
    }
}

public class GuildRankingInfo: BaseRankingInfo
{
    public CrestDescription Crest {get; set;}
    public int VaultLevel {get;set;}
}
