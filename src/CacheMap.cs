/*
 * Stores map state: the selected target player, the castle and group coordinates, and the world
 * bounds. Coordinates live in CentralCache.info as two-element arrays, with x at index 0 and y at
 * index 1. The world rect is padded once when first set, and the width, height and usable bounds
 * are derived from it.
 */
using System;
using UnityEngine;

public static class CacheMap
{
    /// <summary>
    /// The player id and position last set through SetMapTarget; no other method here changes them.
    /// </summary>
    private static String  _targetPlayerId                  = String.Empty;
    private static Vector2 _targetPlayerPosition            = Vector2.zero;
    private const  Single  worldBoundsGapPercent            = 0.75f;
    private const  Single  INITIAL_PULL_WORLD_BOUNDS_GAP    = 15f;

    private static CompleteTeamInfo Info
    {
        get { return CentralCache.info; }
    }

    public static void SetMapTarget(String id, Vector2 position)
    {
        _targetPlayerId = id;
        _targetPlayerPosition = position;
    }

    public static String GetTargetPlayerId()
    {
        return _targetPlayerId;
    }

    public static Vector2 GetTargetPlayerXY()
    {
        return _targetPlayerPosition;
    }

    public static IntVector2 GetPlayerCastleXY()
    {
        return new IntVector2(Info.castleCoords[0], Info.castleCoords[1]);
    }

    public static Vector2 GetPlayerGroupXY()
    {
        return new Vector2(Info.groupCoords[0], Info.groupCoords[1]);
    }

    /// <summary>
    /// Moves the group back onto the castle's coordinates.
    /// </summary>
    public static void ReturnToCastle()
    {
        UpdateGroupPosition(Info.castleCoords[0], Info.castleCoords[1]);
    }

    public static void UpdateGroupPosition(float x, float y)
    {
        Info.groupCoords[0] = x;
        Info.groupCoords[1] = y;
    }

    public static void SetInitialWorldRect(WorldRect worldRect)
    {
        // The padding is round(15 × 0.75) = round(11.25) = 11 cells. Each edge of the passed rect
        // is pushed outward by 11, and that same rect is stored.
        Int32 rawPullWorldGap = Mathf.RoundToInt(INITIAL_PULL_WORLD_BOUNDS_GAP * worldBoundsGapPercent);
        worldRect.minX -= rawPullWorldGap;
        worldRect.minY -= rawPullWorldGap;
        worldRect.maxX += rawPullWorldGap;
        worldRect.maxY += rawPullWorldGap;
        Info.worldRect = worldRect;
    }

    public static Int32 GetWorldWidth()
    {
        // The bounds are inclusive, so minX 0 and maxX 9 give a width of 10.
        return Info.worldRect.maxX - Info.worldRect.minX + 1;// count own castle position in
    }

    public static Int32 GetWorldHeight()
    {
        return Info.worldRect.maxY - Info.worldRect.minY + 1;// count own castle position in
    }

    public static IntRect GetWorldUsableBounds()
    {
        return new IntRect(Info.worldRect.minX, Info.worldRect.minY, GetWorldWidth(), GetWorldHeight());
    }

}
