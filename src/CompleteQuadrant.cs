/*
 * Holds a width-by-height grid of CompleteTile, indexed as terrain[y][x], whose outer one-tile
 * ring frames a core area. The Core properties give that core's bounds. The neighbour tests
 * compare a tile's region with the regions of the tiles around it. Other methods read or clear
 * tile contents using local, core-relative or world coordinates.
 */
using UnityEngine;

public class CompleteQuadrant
{
	public int baseX;
	public int baseY;
	public int width;
	public int height;
	public CompleteTile[][] terrain;

	public CompleteQuadrant(int baseX, int baseY, int width, int height)
	{
		this.baseX = baseX;
		this.baseY = baseY;
		this.width = width;
		this.height = height;

		// Every cell starts as the same Darkness tile instance. Until a cell is assigned its own
		// tile, changing a field through one untouched cell changes them all.
		CompleteTile defaultTile = new CompleteTile(MapRegion.Darkness);
		terrain = new CompleteTile[height][];
		for (int y = 0; y < height; y++)
		{
			terrain[y] = new CompleteTile[width];
			for (int x = 0; x < width; x++)
			{
				terrain[y][x] = defaultTile;
			}
		}
	}

	/// <summary>
	/// The core spans indices 1 to width-2, and CoreLimit is exclusive. For width 12, the core is
	/// 10 wide, covering x 1 to 10, with a limit of 11.
	/// </summary>
	public int CoreWidth
	{
		get { return width - 2; }
	}

	public int CoreHeight
	{
		get { return height - 2; }
	}

	public int CoreBaseX
	{
		get { return 1; }
	}

	public int CoreBaseY
	{
		get { return 1; }
	}

	public int CoreLimitX
	{
		get { return width - 1; }
	}

	public int CoreLimitY
	{
		get { return height - 1; }
	}

	/// <summary>
	/// Neighbours are read without bounds checks, so x and y must lie inside the core, where every
	/// neighbour exists.
	/// </summary>
	public bool IsTileBorder(int x, int y)
	{
		MapRegion region = terrain[y][x].region;
		return region != terrain[y - 1][x].region
			|| region != terrain[y + 1][x].region
			|| region != terrain[y][x - 1].region
			|| region != terrain[y][x + 1].region;
	}

	public bool IsTileBorderConsideringDiagonal(int x, int y)
	{
		MapRegion region = terrain[y][x].region;
		return region != terrain[y - 1][x].region
			|| region != terrain[y + 1][x].region
			|| region != terrain[y][x - 1].region
			|| region != terrain[y][x + 1].region
			|| region != terrain[y - 1][x - 1].region
			|| region != terrain[y + 1][x + 1].region
			|| region != terrain[y + 1][x - 1].region
			|| region != terrain[y - 1][x + 1].region;
	}

	public bool CanTileBeFilled(int x, int y)
	{
		return terrain[y][x].contents == null;
	}

	/// <summary>
	/// Takes core-relative coordinates, so (0,0) reads terrain[1][1].
	/// </summary>
	public CompleteTile.Contents GetContentsAtTile(int x, int y)
	{
		return terrain[CoreBaseY + y][CoreBaseX + x].contents;
	}

	/// <summary>
	/// baseX and baseY map to terrain index 0, which is the border ring, not the core.
	/// </summary>
	public CompleteTile GetCompleteTileAtWorldXY(IntVector2 worldPos)
	{
		int localX = worldPos.x - baseX;
		int localY = worldPos.y - baseY;
		return terrain[localY][localX];
	}

	/// <summary>
	/// Clears contents in the 3-by-3 block around the point, clamped to the grid. For example,
	/// centre (0,5) clears x 0 to 1 and y 4 to 6.
	/// </summary>
	public void CleanObjectsAround(int centerX, int centerY)
	{
		int minX = Mathf.Clamp(centerX - 1, 0, width - 1);
		int minY = Mathf.Clamp(centerY - 1, 0, height - 1);
		int maxX = Mathf.Clamp(centerX + 1, 0, width - 1);
		int maxY = Mathf.Clamp(centerY + 1, 0, height - 1);

		for (int y = minY; y <= maxY; y++)
		{
			for (int x = minX; x <= maxX; x++)
			{
				terrain[y][x].contents = null;
			}
		}
	}
}
