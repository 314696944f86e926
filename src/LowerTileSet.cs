/*
 * Precomputes, for every map region and each 4-bit corner code 0 to 15, four UV quads into a
 * 16×16-tile atlas, and serves them by tile and variant index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LowerTileSet
{
	private const float textureSizeInTiles = 16;
	/// <summary>
	/// Half a texel of a 512-pixel texture. It insets each quad so neighbouring atlas tiles don't
	/// bleed in.
	/// </summary>
	private const float bleedingCompensation = 0.5f / 512.0f;
	
	private static 
		Dictionary<MapRegion, Dictionary<byte, Vector2[][]>> 
		uvs = new Dictionary<MapRegion, Dictionary<byte, Vector2[][]>>();
	
	static LowerTileSet()
	{
		foreach(MapRegion region in MapRegionUtil.regions)
		{
			uvs[region] = new Dictionary<byte, Vector2[][]>();
			for(byte code = 0; code < 16; ++code)
				uvs[region][code] = GetUVsForRegionAndCode(region, code);
		}
	}
		
	public static Vector2[] GetUVsForTile(AutoTiledTile tile, uint index)
	{
		Vector2[][] options = uvs[tile.region][tile.code];
			
		return options[index];
	}
	
	private static Vector2[][] GetUVsForRegionAndCode(MapRegion region, byte code)
	{
		if(region == MapRegion.Grass) return GetUVOptionsByXYIndex(0, 0);
		
		// Each region owns an 8×8 block. Codes fill its first two rows, and GetUVOptionsByXYIndex
		// adds variants two rows apart. Example: Ice code 13 is column 8+5=13, row 1, with
		// variants in rows 3, 5 and 7.
		int codeCoreX = code % 8;
		int codeCoreY = code / 8;

		int xRange = 0;
		int yRange = 0;

    	switch(region)
    	{
    	case MapRegion.Forest:
            xRange = 0; 
            yRange = 8;  
    	    break;
    	case MapRegion.Mountain:
            xRange = 0;
            yRange = 0;
			break;
    	case MapRegion.Darkness:
            xRange = 8; 
            yRange = 8;
			break;
    	case MapRegion.Ice:
            xRange = 8; 
            yRange = 0;
			break;
    	}

    	return GetUVOptionsByXYIndex(xRange + codeCoreX, yRange + codeCoreY);
	}
	
	private static Vector2[][] GetUVOptionsByXYIndex(int x, int y)
	{
		return new Vector2[][]{	GetUVByXYIndex(x, y), 
								GetUVByXYIndex(x, y + 2), 
								GetUVByXYIndex(x, y + 4), 
								GetUVByXYIndex(x, y + 6)
							  };
	}
	
	private static Vector2[] GetUVByXYIndex(int x, int y)
	{
        float uvX1 = (x + 0) / textureSizeInTiles + bleedingCompensation;
        float uvX2 = (x + 1) / textureSizeInTiles - bleedingCompensation;
        // V is flipped so atlas row 0 is at the top. Corners go top-left, top-right, bottom-left,
        // bottom-right.
        float uvY1 = (1.0f - (y + 0) / textureSizeInTiles - bleedingCompensation);
        float uvY2 = (1.0f - (y + 1) / textureSizeInTiles + bleedingCompensation);
		
		return new Vector2[] {
        						new Vector2(uvX1, uvY1),
        						new Vector2(uvX2, uvY1),
        						new Vector2(uvX1, uvY2),
        						new Vector2(uvX2, uvY2)
        					 };
	}
}
