/*
 * Holds a quest's id, level, stage, mode, grid position and expiry, plus distance and level-gap
 * helpers that rank quest suggestions.
 */
using UnityEngine;
using System;

public class UpperTileInfoQuest : UpperTileInfo
{
    public int level;
    public Stage stage;
    public IngameMode mode;
    public DateTime expireIn;

    public UpperTileInfoQuest()
    {
    }

    public UpperTileInfoQuest(string id, int level, Stage stage, IngameMode mode, IntVector2 position, DateTime expireIn)
    {
        this.id = id;
        this.level = level;
        this.stage = stage;
        this.mode = mode;
        this.position = position;
        this.expireIn = expireIn;
    }

    public string Id => this.id;
    public int Level => level;
    public Stage Stage => stage;
    public IngameMode Mode => mode;

    public float GetDistance(Vector2 position)
    {
        return Mathf.Abs(Vector2.Distance(this.position.ToVector2(), position));
    }

    /// <summary>
    /// Absolute level difference. For example, quest level 7 against team level 5 gives 2.
    /// </summary>
    public int GetLevelRatio(int teamLevel)
    {
        return Mathf.Abs(level - teamLevel);
    }
}
