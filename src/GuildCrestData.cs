/*
 * Holds the crest color palette, the material, and the atlas regions for backgrounds and symbols.
 * It converts a region given in pixels into the UV offset and tiling the crest shader expects.
 * Pixel regions are measured against the material's main texture, with y counted from the top of
 * the image.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GuildCrestRenderInfo
{
    public Vector2 _lowerLeftPixel;
    /// <summary>
    /// Used as the region's far corner, not its size, because GetUVTiling subtracts LowerLeftPixel
    /// from it.
    /// </summary>
    public Vector2 _pixelDimension;

    public GuildCrestRenderInfo( Vector2 lowerLeftPixel, Vector2 pixelDimension)
    { 
        _lowerLeftPixel = lowerLeftPixel;
        _pixelDimension = pixelDimension;
    }

    public Vector2 LowerLeftPixel{get{return _lowerLeftPixel;}}
    public Vector2 PixelDimension { get { return _pixelDimension; } }
}

public class GuildCrestData : ScriptableObject
{
	public Color[] _colors;
	public GuildCrestRenderInfo[] _backgroundInfo;
    public GuildCrestRenderInfo[] _symbolInfo;
    public Material _material;
	

    public Material Material{get {return _material;}}

	public Color GetColor(int index)
	{
		return _colors[index];
	}

	public bool IsColorIndexValid( int index)
	{
        return index < _colors.Length && index >= 0;
    }

	public bool IsBackgroundIndexValid( int index)
	{
        return index < _backgroundInfo.Length && index >= 0;
    }

	public bool IsSymbolIndexValid( int index)
	{
        return index < _symbolInfo.Length && index >= 0;
    }

    public Vector2 GetBackgroundUVOffset(int index)
    {
        return GetUVOffset( _backgroundInfo, index );
    }

    public Vector2 GetSymbolUVOffset(int index)
    {
        return GetUVOffset(_symbolInfo, index);
    }

    public Vector2 GetBackgroundUVTiling(int index)
    {
        return GetUVTiling(_backgroundInfo, index);
    }

    public Vector2 GetSymbolUVTiling(int index)
    {
        return GetUVTiling(_symbolInfo, index);
    }

    private Vector2 PixelToUV(Vector2 pixelCoord)
    {
        Vector2 uv;
        uv.x = pixelCoord.x/_material.mainTexture.width;
        uv.y = (_material.mainTexture.height - pixelCoord.y)/_material.mainTexture.height; // Have to flip y because Unity uses a bottom left origin for textures
	
		return uv;
    }
	
	private Vector2 PixelToUVTiling(Vector2 pixelCoord)
    {
        Vector2 uv;
        uv.x = pixelCoord.x/_material.mainTexture.width;
        uv.y = pixelCoord.y/_material.mainTexture.height;
	
		return uv;
    }

    private Vector2 GetUVOffset( GuildCrestRenderInfo[] renderInfo, int index)
    {
		// Example on a 512x512 texture with region (0,0)-(128,128): x is 0/512 = 0 and y is
		// (512-128)/512 = 0.75, which is the bottom edge of the top quarter in Unity's UV space.
		Vector2 offset = new Vector2(PixelToUV(renderInfo[index].LowerLeftPixel).x, PixelToUV(renderInfo[index].PixelDimension).y);
		return offset;
    }
	
	private Vector2 GetUVTiling( GuildCrestRenderInfo[] renderInfo, int index)
    {
		// The same region gives a size of (128,128), so the tiling is (0.25,0.25).
		Vector2 size = new Vector2(renderInfo[index].PixelDimension.x - renderInfo[index].LowerLeftPixel.x, renderInfo[index].PixelDimension.y - renderInfo[index].LowerLeftPixel.y);
		return PixelToUVTiling (size);
    }
}
