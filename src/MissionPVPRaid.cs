/*
 * Counts one raid resource, such as pillaged silver or earned honor, parsed from the schema
 * objective. TryReportProgress adds amounts only for that resource, from quests at or above the
 * minimum level.
 */
using UnityEngine;

public class MissionPVPRaid : Mission 
{
	public enum RaidResource{PillageSilver, PillageStone, DestroyGate, Honor}
	
    public MissionPVPRaid(SchemaMissionLogin sml, MissionReward reward) : base(sml, reward)
    {
        _requiredEnum = StringToRaidResource(sml.objective);
        _type = CacheMission.MissionType.ResourceRaid;
    }
	
    /// <summary>
    /// Enum.Parse throws if the objective names no RaidResource member.
    /// </summary>
    private RaidResource StringToRaidResource(string s)
    {
		return((RaidResource)System.Enum.Parse(typeof(RaidResource), s));
    }
	
    public void TryReportProgress(RaidResource rr, int amount, int quesLvl)
    {
        // Both sides are compared as ints, so the stored objective and the reported resource match
        // by numeric value.
        if((int)rr == (int)_requiredEnum && quesLvl >= _questMinLvl)
            IncreaseAmount(amount);
    }

    public override string Title
    {
        get
        {
            switch((RaidResource)_requiredEnum)
            {
                case RaidResource.DestroyGate :
                    return "Obliterate Gates";
                case RaidResource.Honor :
                    return "Earn Honor";
                case RaidResource.PillageSilver :
                    return "Raid Silver";
                case RaidResource.PillageStone :
                    return "Raid Stone";
                default :
                    return string.Empty;
            }
        }
    }
	
    public override GameObject GetIcon(MissionIconBank mib)
    {
        return mib.GetIconForRaid((RaidResource)_requiredEnum);
    }

    public override bool IsBattleValid(UpperTileInfo info)
    {
        UpperTileInfoCastle infoCastle = info as UpperTileInfoCastle;
        // Any castle tile at or above QuestMinLvl qualifies, whatever resource is required; quest
        // and base tiles never do.
        return infoCastle != null && !(infoCastle.Level < QuestMinLvl);
    }
}
