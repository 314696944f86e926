/// <summary>
/// Turns enemy, game mode and stage enum values into display names for mission titles. Each method
/// switches over the values it knows and falls back to the enum's own name through ToString, so an
/// unlisted value still yields readable text rather than an empty string.
/// MissionCompleteQuest.Title uses IngameModeName and RegionName, and MissionKillMonster.Title uses
/// MonsterName.
/// </summary>
public static class MissionHUDName
{
	/// <summary>
	/// MissionKillMonster.Title appends "s" to the returned name, so each entry is written in the
	/// singular.
	/// </summary>
	public static string MonsterName(EnemyCharType ect)
	{
		switch(ect)
		{
		case EnemyCharType.CastleMelee :
			return "Junksnub";
		case EnemyCharType.CastleHealer :
			return "Herbalist";
		case EnemyCharType.CastleMounted :
			return "Dumpknight";
		case EnemyCharType.CastleShortRanged :
			return "Scraptrap";
		case EnemyCharType.ForestShortRanged :
			return "Spearjabber";
		case EnemyCharType.ForestSuicide :
			return "Boombarrel";
		case EnemyCharType.ForestHealer :
			return "Witchdoctor";
		case EnemyCharType.ForestCannon :
			return "Woodmortar";
		case EnemyCharType.ForestArcher :
			return "Dartflinger";
		case EnemyCharType.MountainMelee :
			return "Bouldergolem";
		case EnemyCharType.MountainMounted :
			return "Rockfarer";
		case EnemyCharType.MountainSummon :
			return "Beadgolem";
		case EnemyCharType.MountainSummoner :
			return "Geomancer";
		case EnemyCharType.IceLandSummoner :
			return "Snowseer";
		case EnemyCharType.IceLandSummon :
			return "Icegolem";
		case EnemyCharType.IceLandShortRanged :
			return "Poleaxer";
		case EnemyCharType.IceLandRanged :
			return "Icehurler";
		case EnemyCharType.IceLandHealer :
			return "Chemist";
		case EnemyCharType.DarknessDrainLife :
			return "Souleecher";
		case EnemyCharType.DarknessMounted :
			return "Arachtamer";
		case EnemyCharType.DarknessNecromancer :
			return "Sucubus";
		case EnemyCharType.DarknessShortRanged :
			return "Grimmyling";
		case EnemyCharType.DarknessSkeleton :
			return "Skeleton";
		case EnemyCharType.DarknessSummon :
			return "Evilspawn";
		case EnemyCharType.DarknessSummoner :
			return "Shadowcaller";
		}
		return ect.ToString();
	}
	
	/// <summary>
	/// Modes not listed, such as PVP, show their enum name unchanged.
	/// </summary>
	public static string IngameModeName(IngameMode im)
	{
		switch(im)
		{
		case IngameMode.Carry :
			return "Rescue";
		case IngameMode.Defense :
			return "Survival";
		case IngameMode.Escort :
			return "Escort";
		case IngameMode.HackAndSlash :
			return "Hack and Slash";
		case IngameMode.PVPCastle :
			return "Invasion";
		}
		return im.ToString();
	}
	
	/// <summary>
	/// Main and Sub stages share one label, so a region title reads the same for either stage, and
	/// Castle shows as "Plains".
	/// </summary>
	public static string RegionName(Stage s)
	{
		switch(s)
		{
		case Stage.Castle :
			return "Plains";
		case Stage.Darkness :
			return "Blight";
		case Stage.DarknessSub :
			return "Blight";
		case Stage.Forest :
			return "Forest";
		case Stage.ForestSub :
			return "Forest";
		case Stage.IceLand :
			return "IceLand";
		case Stage.IceLandSub :
			return "IceLand";
		case Stage.Mountain :
			return "Mountains";
		case Stage.MountainSub :
			return "Mountains";
		}
		return s.ToString();
	}
}
