/// <summary>
/// Holds an upper-layer object's id, grid position and render object. GetUpperTileType classifies
/// an instance by its runtime subclass, testing Castle before Quest; any other object, or null,
/// gives Base.
/// </summary>
public class UpperTileInfo
{
	public string id;
	public IntVector2 position;
	public UpperLayerObject renderObject;

	public IntVector2 Position
	{
		get { return position; }
	}

	public UpperLayerObject RenderObject
	{
		get { return renderObject; }
	}

	public static UpperTileInfo.TileType GetUpperTileType(UpperTileInfo upperTileInfo)
	{
		if (upperTileInfo is UpperTileInfoCastle)
		{
			return UpperTileInfo.TileType.Castle;
		}
		if (upperTileInfo is UpperTileInfoQuest)
		{
			return UpperTileInfo.TileType.Quest;
		}
		return UpperTileInfo.TileType.Base;
	}

	public enum TileType
	{
		Castle = 0,
		Quest = 1,
		Base = 2,
	}
}
