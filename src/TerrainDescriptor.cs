/*
 * Holds a terrain's border heights and hidden-block data, and derives the block count and an x
 * range centred on zero.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainDescriptor
{
    public float[] ys;      // terrain height at x
    public bool[] hidden;
    public float[] hiddenYs;

    public TerrainDescriptor()
    {
        ys = null;
        hidden = null;
        hiddenYs = null;
    }

    /// <summary>
    /// Each block spans two borders, e.g. 11 heights give 10 blocks, StartX -1.5 and EndX 1.5.
    /// </summary>
    public int BlockCount { get { return ys.Length - 1; } }
    public float StartX { get { return -Terrain.blockWidth * BlockCount / 2; } }
    public float EndX { get { return Terrain.blockWidth * BlockCount / 2; } }

    public Vector3 GetSpawnPointAtX(float x)
    {
        return Terrain.GetSpawnPointAtX(ys, x, StartX);
    }
}
