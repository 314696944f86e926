/// <summary>
/// Shared steps of the UpperTileRules* classes. Hashes depend only on the world tile, so a tile
/// seen by two quadrants gets the same decoration in both; they are never negative.
/// </summary>
public static class UpperLayerBaseRules
{
	public static int GetHashForXY(CompleteQuadrant quadrant, int x, int y)
	{
		return Hash(quadrant.baseX + x, quadrant.baseY + y);
	}

	/// <summary>
	/// Every tile of a clusterSize by clusterSize block gets the same hash.
	/// </summary>
	public static int GetHashForXYClustered(CompleteQuadrant quadrant, int x, int y, int clusterSize)
	{
		int worldX = quadrant.baseX + x;
		int worldY = quadrant.baseY + y;
		return Hash((worldX - DiscreteMath.Mod(worldX, clusterSize)) / clusterSize, (worldY - DiscreteMath.Mod(worldY, clusterSize)) / clusterSize);
	}

	public static void PostProcessBigTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y, int hash, MapRegion region, UpperTile upperTile)
	{
		PostProcessMultiTile(quadrant, tile, x, y, 2, hash, region, upperTile);
	}

	public static void PostProcessHugeTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y, int hash, MapRegion region, UpperTile upperTile)
	{
		PostProcessMultiTile(quadrant, tile, x, y, 3, hash, region, upperTile);
	}

	/// <summary>
	/// A size by size piece anchored at (x, y) spreads right and up, the way the rows are walked. It
	/// is placed only if every tile it covers is in the core, free and of the region; the other
	/// tiles are marked Blocked.
	/// </summary>
	private static void PostProcessMultiTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y, int size, int hash, MapRegion region, UpperTile upperTile)
	{
		if (x + size > quadrant.CoreLimitX || y - size + 1 < quadrant.CoreBaseY)
			return;

		for (int ty = y - size + 1; ty <= y; ty++)
		{
			for (int tx = x; tx < x + size; tx++)
			{
				if (!quadrant.CanTileBeFilled(tx, ty) || quadrant.terrain[ty][tx].region != region)
					return;
			}
		}

		for (int ty = y - size + 1; ty <= y; ty++)
		{
			for (int tx = x; tx < x + size; tx++)
			{
				quadrant.terrain[ty][tx].contents = new CompleteTile.Contents(UpperTile.Blocked);
			}
		}
		tile.contents = new CompleteTile.Contents(upperTile, hash);
	}

	private static int Hash(int x, int y)
	{
		int h = x * 73856093 ^ y * 19349663;
		h ^= h >> 13;
		h *= 1274126177;
		h ^= h >> 16;
		return h & int.MaxValue;
	}
}
