/*
 * Tracks a mission that counts battles meeting one of three criteria: a game mode, a region or a
 * hero. The constructor chooses the criteria from the schema's mission type and parses the
 * objective into the matching enum, kept in _requiredEnum. Every later check casts that value back
 * according to _criteria. TryReportProgress adds progress after a battle, IsBattleValid and
 * Validate judge a tile or a battle setup, and Title and GetIcon describe the mission.
 */
using System;
using UnityEngine;

public class MissionCompleteQuest : Mission
{
	private enum CompletionCriteria
	{
		Stage = 0,
		IngameMode = 1,
		CharType = 2,
		Invalid = 3,
	}
		
	private CompletionCriteria _criteria;
	
	/// <summary>
	/// Maps a stage to its region label and folds each Sub stage into its main region. Unlike
	/// MissionHUDName.RegionName, Mountain gives "Mountain" and an unlisted stage gives an empty
	/// string.
	/// </summary>
	static public string GetRegionName(Stage stage)
	{
		switch(stage)
		{
		case Stage.Darkness:
		case Stage.DarknessSub:
			return "Blight";
		case Stage.Forest:
		case Stage.ForestSub:
			return "Forest";
		case Stage.Castle:
			return "Plains";
		case Stage.IceLand:
		case Stage.IceLandSub:
			return "IceLand";
		case Stage.Mountain:
		case Stage.MountainSub:
			return "Mountain";
		default:
			return string.Empty;
		}
	}
	
    public MissionCompleteQuest(SchemaMissionLogin sml, MissionReward reward) : base(sml, reward)
    {
        AssingCriterias(sml.missionType, sml.objective);
        _type = CacheMission.MissionType.CompleteQuest;
    }
	
    /// <summary>
    /// The mission types "Quest", "Region" and "WinWithHero" select IngameMode, Stage and CharType.
    /// Enum.Parse throws if the objective names no member of that enum, so a bad objective fails
    /// the constructor.
    /// </summary>
    private void AssingCriterias(string s, string req)
    {
        switch(s)
        {
        case "Quest" :
            _criteria = CompletionCriteria.IngameMode;
            _requiredEnum = (IngameMode)Enum.Parse(typeof(IngameMode), req);
            break;
        case "Region" :
            _criteria = CompletionCriteria.Stage;
            _requiredEnum = (Stage)Enum.Parse(typeof(Stage), req);
            break;
        case "WinWithHero" :
            _criteria = CompletionCriteria.CharType;
            _requiredEnum = (CharType)Enum.Parse(typeof(CharType), req);
            break;
        }
    }
	
	/// <summary>
	/// True when both stages are in the same region. For example, Forest against ForestSub is true
	/// and Forest against Castle is false. Castle has no Sub stage and matches only itself.
	/// </summary>
	private bool StageComparer(Stage a, Stage b)
	{
		switch(a)
		{
		case Stage.Castle:
			return(b == Stage.Castle);
		case Stage.Darkness:
			return (b == Stage.Darkness || b == Stage.DarknessSub);
		case Stage.DarknessSub:
			return (b == Stage.Darkness || b == Stage.DarknessSub);
		case Stage.Forest:
			return (b == Stage.Forest || b == Stage.ForestSub);
		case Stage.ForestSub:
			return (b == Stage.Forest || b == Stage.ForestSub);
		case Stage.IceLand:
			return (b == Stage.IceLand || b == Stage.IceLandSub);
		case Stage.IceLandSub:
			return (b == Stage.IceLand || b == Stage.IceLandSub);
		case Stage.Mountain:
			return (b == Stage.Mountain || b == Stage.MountainSub);
		case Stage.MountainSub:
			return (b == Stage.Mountain || b == Stage.MountainSub);
		}
		return(false);
	}

    /// <summary>
    /// im arrives boxed, so the is-check first confirms the expected enum type. A CharType reported
    /// to an IngameMode mission adds nothing even if the numbers agree.
    /// </summary>
    public void TryReportProgress(object im, int amount, int questLvl)
    {
        if(questLvl >= _questMinLvl)
        {
            switch(_criteria)
            {
            case CompletionCriteria.CharType :
                if(im is CharType && (CharType)im == (CharType)_requiredEnum)
                    IncreaseAmount(amount);
                break;
            case CompletionCriteria.IngameMode :
                if(im is IngameMode && (IngameMode)im == (IngameMode)_requiredEnum)
                    IncreaseAmount(amount);
                break;
            case CompletionCriteria.Stage :
                if(im is Stage && (StageComparer((Stage)im, (Stage)_requiredEnum)))
                    IncreaseAmount(amount);
                break;
            }
        }
    }

    public override string Title
    {
        get
        {
            switch(_criteria)
            {
            case CompletionCriteria.CharType :
				return "Win battles with the " + CharInformation.HeroNameAtArmory((CharType)_requiredEnum);
            case CompletionCriteria.IngameMode :
				return "Complete " + MissionHUDName.IngameModeName((IngameMode)_requiredEnum) + " battles";
            case CompletionCriteria.Stage :
                return "Win battles in the " + MissionHUDName.RegionName((Stage)_requiredEnum) + " Region";
            }
            // Reached only when _criteria matches none of the three cases; GetIcon likewise
            // returns null then.
            return "Complete Quest";
        }
    }

    public override GameObject GetIcon(MissionIconBank mib)
    {
        switch(_criteria)
        {
        case CompletionCriteria.CharType :
            return mib.GetIconForHero((CharType)_requiredEnum);
        case CompletionCriteria.IngameMode :
            return mib.GetIconForQuest((IngameMode)_requiredEnum);
        case CompletionCriteria.Stage :
            return mib.GetIconForRegion((Stage)_requiredEnum);
        }
        return null;
    }

    public override bool IsBattleValid(UpperTileInfo info)
    {
		// Base tiles never count. The level comes from the castle or quest subtype chosen by the
		// tile type and must reach QuestMinLvl.
		UpperTileInfo.TileType t = UpperTileInfo.GetUpperTileType(info);
		if(t != UpperTileInfo.TileType.Base)
		{	
			int level = (t == UpperTileInfo.TileType.Castle) ? (info as UpperTileInfoCastle).Level : (info as UpperTileInfoQuest).Level;
			if(level >= QuestMinLvl)
			{
				switch(_criteria)
		        {
		        case CompletionCriteria.CharType :
					// Hero missions ignore the tile and only ask whether the required hero is in
					// the party.
					return(CacheTeamInfo.IsHeroOnParty((CharType)_requiredEnum));
		        case CompletionCriteria.IngameMode :
					// Quest tiles must match the mode exactly. Non-quest tiles are castles, which
					// count only for the PVP or PVPCastle modes.
					if(info is UpperTileInfoQuest)
						return((info as UpperTileInfoQuest).Mode == (IngameMode)_requiredEnum);
					return(_requiredEnum == (int)IngameMode.PVP || _requiredEnum == (int)IngameMode.PVPCastle);
		        case CompletionCriteria.Stage :
					// Castle tiles cannot satisfy a region mission.
					return(info is UpperTileInfoQuest && StageComparer(((info as UpperTileInfoQuest).Stage), (Stage)_requiredEnum));
		        }
			}
		}

        return(false);
    }	
	
    /// <summary>
    /// Checks a battle setup rather than a tile. A hero mission needs one of the given characters
    /// to be the required hero and not dead, and an empty array gives false.
    /// </summary>
    public bool Validate(int level, Stage stage, IngameMode gameMode, CharType[] chars)
    {
        if(level >= _questMinLvl)
        {
            switch(_criteria)
            {
            case CompletionCriteria.CharType :
                foreach(var c in chars)
                {
					var p = CacheTeamInfo.GetCharInfo(c);
                    if((int)c == _requiredEnum && !p.dead)
                        return true;
                }
                break;
            case CompletionCriteria.IngameMode :
                return ((IngameMode)gameMode == (IngameMode)_requiredEnum);
            case CompletionCriteria.Stage :
                return (StageComparer(stage, (Stage)_requiredEnum));
            }
        }
        return false;
    }
}
