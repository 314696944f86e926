/// <summary>
/// Stored as a byte; Number counts the tile kinds (24) and must stay after them, with Invalid after
/// Number.
/// </summary>
public enum UpperTile : byte
{
	Castle,
	Quest,
	MountainTiny,
	GrassTiny,
	GrassObject,
	GrassTree,
	GrassBig,
	MountainHuge,
	MountainBig,
	MountainSmall,
	ForestBig,
	ForestSmall,
	DarknessBig,
	DarknessSmall,
	CharacterShadow,
	IceBig,
	IceSmall,
	CastleDestroyed,
    SpecialCastle,
    SpecialCastleDestroyed,
	ForestHuge,
    RegionalCastle,
    RegionalCastleDestroyed,
    Blocked,
    Number, // number of elements
    Invalid, // special invalid element
    GrassGround, // the grass region's ground (UpperTileRulesGrass)
}
