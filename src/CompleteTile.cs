/// <summary>
/// Describes one map cell by its region, a depth and optional Contents; null contents marks the
/// cell as free for CanTileBeFilled. Contents carries an upper tile type, a tile index and optional
/// UpperTileInfo. AreConsideredEqualTo matches two contents on type and index alone, ignoring info.
/// </summary>
public class CompleteTile
{
	public const int depthLevelNumbers = 5;

	public MapRegion region;
	public int depth;
	public CompleteTile.Contents contents;

	public CompleteTile()
	{
	}

	public CompleteTile(MapRegion region)
	{
		this.region = region;
		contents = null;
	}

	public CompleteTile(MapRegion region, UpperTile contentsType, int tileIndex, UpperTileInfo contentsId)
	{
		this.region = region;
		contents = new CompleteTile.Contents(contentsType, tileIndex, contentsId);
	}

	public class Contents
	{
		public UpperTile contentsType;
		public int tileIndex;
		public UpperTileInfo info;

		public Contents()
		{
		}

		public Contents(UpperTile upperTile)
		{
			contentsType = upperTile;
		}

		public Contents(UpperTile upperTile, int tileIndex)
		{
			contentsType = upperTile;
			this.tileIndex = tileIndex;
		}

		public Contents(UpperTile upperTile, int tileIndex, UpperTileInfo info)
		{
			contentsType = upperTile;
			this.tileIndex = tileIndex;
			this.info = info;
		}

		public bool AreConsideredEqualTo(CompleteTile.Contents other)
		{
			return contentsType == other.contentsType && tileIndex == other.tileIndex;
		}
	}
}
