/// <summary>
/// Splits each terrain cell of a quadrant's core into four corner pieces, giving each piece the
/// cell's region and, unless that is grass, a 4-bit corner code. The constructor sizes the piece
/// grid once for a fixed core size. ProcessQuadrant must run before GetTile gives current data, and
/// it refills every piece. Each code ORs a fixed bit for the piece's own cell with a bit for each
/// of three neighbour spots found free of grass.
/// </summary>
public class AutoTiledTile
{
    public byte code;
    public MapRegion region;
}

public class AutoTiledQuadrant 
{
    /// <summary>
    /// Indexed [y][x]. The grass checks read one cell beyond the core on each side, so the array
    /// needs that border or indexing throws.
    /// </summary>
    private CompleteTile[][] terrain;
    private AutoTiledTile[][] tiles;
    private CompleteQuadrant quadrant;
    
    private int doubleWidth;
    private int doubleHeight;
    
    public AutoTiledQuadrant(int coreWidth, int coreHeight)
    {
        doubleWidth = coreWidth * 2;
        doubleHeight = coreHeight * 2;
        
        tiles = new AutoTiledTile[doubleHeight][];

        for(int y = 0; y < doubleHeight; ++y)
        {
            tiles[y] = new AutoTiledTile[doubleWidth];

            for(int x = 0; x < doubleWidth; ++x)
            {
                tiles[y][x] = new AutoTiledTile();
            }            
        }
    }

    public void ProcessQuadrant(CompleteQuadrant quadrant)
    {
        this.quadrant = quadrant;
        terrain = quadrant.terrain;

        for(int y = 0; y < doubleHeight; ++y)
            for(int x = 0; x < doubleWidth; ++x)
                FillTile(x,y);
    }

    private void FillTile(int x, int y)
    {
        // Pieces 2n and 2n+1 both read core column n, shifted by the core base. An even x or y
        // marks the left or top piece of that cell.
        int nx = x / 2 + quadrant.CoreBaseX;
        int ny = y / 2 + quadrant.CoreBaseY;

        MapRegion region = terrain[ny][nx].region;       

        tiles[y][x].region = region;

        // Grass pieces skip this, so they keep whatever code they last held.
        if(region == MapRegion.Grass) 
            return;

        bool columnIsMiddle = x % 2 == 0;
        bool rowIsMiddle = y % 2 == 0;

        if(columnIsMiddle)
        {
            if(rowIsMiddle)
            {
                // top left
                tiles[y][x].code = CalculateTopLeftCode(nx, ny);
            }
            else
            {
                // bottom left
                tiles[y][x].code = CalculateBottomLeftCode(nx, ny);
            }
        }
        else
        {
            if(rowIsMiddle)
            {
                // top right
                tiles[y][x].code = CalculateTopRightCode(nx, ny);
            }
            else
            {
                // bottom right
                tiles[y][x].code = CalculateBottomRightCode(nx, ny);
            }
            
        }        
    }
    
    /// <summary>
    /// Bits form a 2x2 block around the piece's outer corner: 1 top-left, 2 top-right, 4
    /// bottom-left, 8 bottom-right. The own cell takes the fixed bit, here 8. A neighbour's bit is
    /// set only when none of the checked cells, which include the own cell, is grass. Example:
    /// grass directly above clears bits 1 and 2, giving 8|4 = 12, while no grass nearby gives 15.
    /// </summary>
    private byte CalculateTopLeftCode(int x, int y) 
    {
        byte ret = 8;
        ret |= (byte)(IsThereGrassAt4WayIntersection(x - 1, y - 1) ? 0 : 1);
        ret |= (byte)(IsThereGrassAtHorizontalEdge(x,   y - 1) ? 0 : 2);
        ret |= (byte)(IsThereGrassAtVerticalEdge(x - 1, y)     ? 0 : 4);
        return ret;
    }

    private byte CalculateBottomLeftCode(int x, int y) 
    {
        byte ret = 2;
    
        ret |= (byte)(IsThereGrassAtVerticalEdge(x - 1, y) ? 0 : 1);
        ret |= (byte)(IsThereGrassAt4WayIntersection(x - 1, y) ? 0 : 4);
        ret |= (byte)(IsThereGrassAtHorizontalEdge(x, y) ? 0 : 8);
        return ret;
    }

    private byte CalculateTopRightCode(int x, int y) 
    {
        byte ret = 4;
        
        ret |= (byte)(IsThereGrassAtHorizontalEdge(x, y - 1) ? 0 : 1);
        ret |= (byte)(IsThereGrassAt4WayIntersection(x, y - 1) ? 0 : 2); 
		ret |= (byte)(IsThereGrassAtVerticalEdge(x, y) ? 0 : 8); 
        
        return ret;
    }

    private byte CalculateBottomRightCode(int x, int y) 
    {
        byte ret = 1;
        
        ret |= (byte)(IsThereGrassAtVerticalEdge(x, y) ? 0 : 2);
        ret |= (byte)(IsThereGrassAtHorizontalEdge(x, y) ? 0 : 4);
        ret |= (byte)(IsThereGrassAt4WayIntersection(x, y) ? 0 : 8);
        
        return ret;
    }

    private bool IsThereGrassAt4WayIntersection(int xLeft, int yTop)
    {
        int yBottom = yTop + 1;
        int xRight = xLeft + 1;

        return terrain[yTop][xLeft].region == MapRegion.Grass
            || terrain[yBottom][xLeft].region == MapRegion.Grass
            || terrain[yTop][xRight].region == MapRegion.Grass
            || terrain[yBottom][xRight].region == MapRegion.Grass;
    }

    private bool IsThereGrassAtHorizontalEdge(int x, int yTop)
    {
        int yBottom = yTop + 1;

        return terrain[yTop][x].region == MapRegion.Grass
            || terrain[yBottom][x].region == MapRegion.Grass;
    }
    
    private bool IsThereGrassAtVerticalEdge(int xLeft, int y)
    {
        int xRight = xLeft + 1;

        return terrain[y][xLeft].region == MapRegion.Grass
            || terrain[y][xRight].region == MapRegion.Grass;
    }
    
    public AutoTiledTile GetTile(int x, int y)
    {
        return tiles[y][x];
    }
}
