/*
 * Caches map quadrants around the viewed area, plus regional ranking data, and starts server loads
 * for them one at a time. TriggerQuadrantLoading walks a fixed priority list and starts at most
 * one loading coroutine per call, and only while the shared RequestQueue is empty. Before each
 * request, the loader marks coordinates in the loadTriggered sets so later calls skip them. On
 * failure it unmarks them so they are retried, and on success it stores results in the loaded
 * dictionaries. Complete quadrants are capped and evicted farthest-first from the last requested
 * center, and the lookup and suggestion methods read only data already stored.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CompleteQuadrantCache
{
    /// <summary>
    /// Used instead of the default cap of 100 complete quadrants when graphics quality is Low.
    /// </summary>
    private const int loadedQuadrantNumberLimitForLowEndDevices = 25;
    /// <summary>
    /// A loaded light quadrant whose DataAge exceeds this may be requested again by
    /// ShouldLoadLightQuadrant.
    /// </summary>
    private const float lightQuadrantExpirationInSeconds = 120f;
    /// <summary>
    /// Minimum count of non-null light quadrants for IsQuadrantsLoaded to report true.
    /// </summary>
    private const int quadrantsLength = 9; // 3x3
    /// <summary>
    /// World tiles per regional-top area, so loadedRegionalTop keys are world coordinates divided
    /// by 64.
    /// </summary>
    public const int serverQuadrantSize = 64;

    /// <summary>
    /// Coordinates whose complete load has started or finished. Entries are removed on failure or
    /// eviction so they can load again.
    /// </summary>
    private HashSet<IntVector2> loadTriggeredComplete; // these are quadrant coords
    /// <summary>
    /// Same as loadTriggeredComplete for light quadrants. An entry can stay while the stored
    /// quadrant expires, which is why ShouldLoadLightQuadrant also checks DataAge.
    /// </summary>
    private HashSet<IntVector2> loadTriggeredLight;
    private Dictionary<IntVector2, CompleteQuadrant> loadedCompleteQuadrants;
    private Dictionary<IntVector2, LightQuadrant> loadedLightQuadrants;
    /// <summary>
    /// Keyed by regional area (world position / serverQuadrantSize), not by quadrant coordinates.
    /// Entries are never removed here.
    /// </summary>
    private Dictionary<IntVector2, RankingInfo> loadedRegionalTop;

    /// <summary>
    /// Host that runs every loading coroutine, and the nested WaitForCompletion coroutines as well.
    /// </summary>
    private MonoBehaviour mb;
    /// <summary>
    /// Center from the most recent TriggerQuadrantLoading call that got past the queue check.
    /// ChooseQuadrantToFree measures distances from it.
    /// </summary>
    private IntVector2 lastCoordRequested;
    /// <summary>
    /// Stays 100 unless the constructor lowers it. StoreCompleteQuadrant evicts one quadrant once
    /// the count goes above it.
    /// </summary>
    private int loadedQuadrantNumberLimit = 100;

    public CompleteQuadrantCache(MonoBehaviour mb)
    {
        this.mb = mb;
        this.loadTriggeredComplete = new HashSet<IntVector2>();
        this.loadTriggeredLight = new HashSet<IntVector2>();
        this.loadedCompleteQuadrants = new Dictionary<IntVector2, CompleteQuadrant>();
        this.loadedLightQuadrants = new Dictionary<IntVector2, LightQuadrant>();
        this.loadedRegionalTop = new Dictionary<IntVector2, RankingInfo>();

        if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Low)
        {
            this.loadedQuadrantNumberLimit = loadedQuadrantNumberLimitForLowEndDevices;
        }
        
    }

    public Dictionary<IntVector2, LightQuadrant> LoadedLightQuadrants => loadedLightQuadrants;

    public void TriggerQuadrantLoading(IntVector2 centerQuadrantCoords)
    {
        // Only one request is in flight at a time; callers are expected to call this again later
        // to continue loading.
        if (!RequestQueue.Instance.IsEmpty())
        {
            return;
        }

        // Set before any load starts, so an eviction triggered by this call's results measures
        // from this center.
        lastCoordRequested = centerQuadrantCoords;

        int centerTile = QuadrantManager.quadrantSize / 2;
        // Regional data comes first, looked up around the center tile of the quadrant in world
        // coordinates.
        bool triggeredLoading = TryToLoadRegionalTopData(new IntVector2(centerQuadrantCoords.x * QuadrantManager.quadrantSize + centerTile, centerQuadrantCoords.y * QuadrantManager.quadrantSize + centerTile));
        if (triggeredLoading)
        {
            return;
        }

        // Priority after the regional data: a batched 3x3 load, then the center alone, then the
        // player's castle quadrant, then the eight neighbours one by one. The first one that
        // starts a load ends the call.
        triggeredLoading = TryToLoad3x3Quadrants(centerQuadrantCoords);
        if (triggeredLoading)
        {
            return;
        }

        triggeredLoading = TryToLoadQuadrant(centerQuadrantCoords);
        if (triggeredLoading)
        {
            return;
        }

        triggeredLoading = TryToLoadQuadrant(QuadrantManager.GetQuadrantContainingPoint(CacheMap.GetPlayerCastleXY()));
        if (triggeredLoading)
        {
            return;
        }

        // The center is skipped because the single-quadrant step above already handled it.
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                if (x != 0 || y != 0)
                {
                    IntVector2 coords = new IntVector2(centerQuadrantCoords.x + x, centerQuadrantCoords.y + y);
                    triggeredLoading = TryToLoadQuadrant(coords);
                    if (triggeredLoading)
                    {
                        return;
                    }
                }
            }
        }
    }

    private bool TryToLoadRegionalTopData(IntVector2 coords)
    {
        // The box is 22 tiles each way from the point. For example, point (60,60) spans
        // (38..82)/64, which gives areas 0..1 on both axes, or four areas. Point (100,100) gives
        // only area (1,1). C# division truncates toward zero, so -32/64 is 0.
        int searchRange = 22;
        int xArea1 = (coords.x - searchRange) / serverQuadrantSize;
        int xArea2 = (coords.x + searchRange) / serverQuadrantSize;
        int yArea1 = (coords.y - searchRange) / serverQuadrantSize;
        int yArea2 = (coords.y + searchRange) / serverQuadrantSize;
        for (int x = xArea1; x <= xArea2; ++x)
        {
            for (int y = yArea1; y <= yArea2; ++y)
            {
                IntVector2 area = new IntVector2(x, y);
                if (!loadedRegionalTop.ContainsKey(area))
                {
                    // Only the first missing area is requested. The rest wait for later calls.
                    mb.StartCoroutine(LoadRegionalTopData(area));
                    return true;
                }
            }
        }

        return false;
    }

    private bool TryToLoad3x3Quadrants(IntVector2 coords)
    {
        if (ShouldLoadComplete3x3Quadrants(coords))
        {
            mb.StartCoroutine(Load3x3CompleteQuadrants(coords));
            return true;
        }

        if (ShouldLoadLight3x3Quadrants(coords))
        {
            mb.StartCoroutine(Load3x3LightQuadrants(coords));
            return true;
        }

        return false;
    }

    private bool ShouldLoadComplete3x3Quadrants(IntVector2 centerQuadrantCoords)
    {
        int yesCount = 0;
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                IntVector2 coords = new IntVector2(centerQuadrantCoords.x + x, centerQuadrantCoords.y + y);
                if (ShouldLoadCompleteQuadrant(coords))
                {
                    ++yesCount;
                }
            }
        }
        // A batch is used only when none of the nine has been triggered, so the batch never
        // duplicates a pending or loaded complete quadrant.
        return yesCount == 9;
    }

    private bool ShouldLoadLight3x3Quadrants(IntVector2 centerQuadrantCoords)
    {
        int yesCount = 0;
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                IntVector2 coords = new IntVector2(centerQuadrantCoords.x + x, centerQuadrantCoords.y + y);
                if (ShouldLoadLightQuadrant(coords))
                {
                    ++yesCount;
                }
            }
        }
        // The light batch goes ahead when at least 6 of the 9 need loading or refreshing. It still
        // covers all nine.
        return yesCount >= 6;
    }

    public bool TryToLoadLightQuadrant(IntVector2 coords)
    {
        // Loads or refreshes the light layer only, even if the complete quadrant is missing.
        if (ShouldLoadLightQuadrant(coords))
        {
            mb.StartCoroutine(LoadLightQuadrant(coords));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Prefers a complete load, whose request can also bring the light layer. It falls back to a
    /// light load when the complete quadrant is already triggered.
    /// </summary>
    public bool TryToLoadQuadrant(IntVector2 coords)
    {
        if (ShouldLoadCompleteQuadrant(coords))
        {
            mb.StartCoroutine(LoadCompleteQuadrant(coords));
            return true;
        }

        if (ShouldLoadLightQuadrant(coords))
        {
            mb.StartCoroutine(LoadLightQuadrant(coords));
            return true;
        }

        return false;
    }

    private bool ShouldLoadCompleteQuadrant(IntVector2 coords)
    {
        // Only the triggered set is checked. A quadrant that is pending, loaded or
        // evicted-and-unmarked is judged by whether it is still marked.
        return !loadTriggeredComplete.Contains(coords);
    }

    private bool ShouldLoadLightQuadrant(IntVector2 coords)
    {
        if (!loadTriggeredLight.Contains(coords))
        {
            return true;
        }

        // Refresh case: the light quadrant is still marked but its data is older than the
        // expiration constant.
        if (loadedLightQuadrants.ContainsKey(coords) && loadedLightQuadrants[coords].DataAge > lightQuadrantExpirationInSeconds)
        {
            return true;
        }

        return false;
    }

    private IEnumerator LoadCompleteQuadrant(IntVector2 coords)
    {
        // Both layers are marked before waiting, so calls made while the request is pending won't
        // start duplicates.
        NotifyLoadTriggered1x1Complete(coords);
        NotifyLoadTriggered1x1Light(coords);

        // Quadrant coordinates become a world tile as coords * 15 + 7. For example, quadrant (2,3)
        // gives (37,52).
        int quadrantCenterX = coords.x * 15 + 7;
        int quadrantCenterY = coords.y * 15 + 7;
        TerrainQuadrantRequest request = new TerrainQuadrantRequest(quadrantCenterX, quadrantCenterY, 8);
        RequestQueue.Instance.Add(request);
        yield return mb.StartCoroutine(request.WaitForCompletion());

        if (!request.WasSuccessful())
        {
            NotifyLoadCancelled1x1Complete(coords);
            NotifyLoadCancelled1x1Light(coords);
            yield break;
        }
        
        CompleteQuadrant completeQuadrant = request.completeQuadrant;
        // Post-processing runs before the quadrant is stored, so readers never see an unprocessed
        // one.
        UpperLayerRules.PostProcessQuadrant(completeQuadrant);
        StoreCompleteQuadrant(coords, completeQuadrant);
        
        LightQuadrant lightQuadrant = request.lightQuadrant;
        if (lightQuadrant != null)
        {
            StoreLightQuadrant(coords, lightQuadrant);
        }
        else
        {
            // A response without a light layer unmarks only the light layer, so a later call can
            // fetch it through LoadLightQuadrant.
            NotifyLoadCancelled1x1Light(coords);
        }
    }

    private IEnumerator LoadRegionalTopData(IntVector2 regionalCoord)
    {
        int quadrantCenterX = regionalCoord.x * serverQuadrantSize;
        int quadrantCenterY = regionalCoord.y * serverQuadrantSize;

        RankingRegionalTopRequest request = new RankingRegionalTopRequest(quadrantCenterX, quadrantCenterY);
        RequestQueue.Instance.Add(request);
        yield return mb.StartCoroutine(request.WaitForCompletion());

        // No triggered set is kept for regional data, so a failed area simply stays missing and
        // TryToLoadRegionalTopData picks it again.
        if (!request.WasSuccessful())
        {
            yield break;
        }
        
        StoreRegionalTopData(regionalCoord, request.regionalFirst);
    }

    private IEnumerator Load3x3CompleteQuadrants(IntVector2 centerCoords)
    {
        // All nine are marked up front. ShouldLoadComplete3x3Quadrants only passes when none were
        // marked, so a failure can unmark all nine without touching other loads.
        NotifyLoadTriggered3x3Complete(centerCoords);
        NotifyLoadTriggered3x3Light(centerCoords); // this might be a bit early, but oh well

        int quadrantCenterX = centerCoords.x * 15 + 7;
        int quadrantCenterY = centerCoords.y * 15 + 7;
        BatchedTerrainQuadrantRequest request = new BatchedTerrainQuadrantRequest(quadrantCenterX, quadrantCenterY, 7, centerCoords);
        RequestQueue.Instance.Add(request);
        yield return mb.StartCoroutine(request.WaitForCompletion());
        if (!request.WasSuccessful())
        {
            NotifyLoadCancelled3x3Complete(centerCoords);
            NotifyLoadCancelled3x3Light(centerCoords);
            yield break;
        }

        // Only the quadrants in the response are stored. Any of the nine absent from it stay
        // marked as triggered.
        foreach (var kv in request._completeQuadrants)
        {
            UpperLayerRules.PostProcessQuadrant(kv.Value);            
            StoreCompleteQuadrant(kv.Key, kv.Value);
        }

        foreach (var kv in request._lightQuadrants)
        {
            if (kv.Value != null)
            {
                StoreLightQuadrant(kv.Key, kv.Value);
            }
            else
            {
                // A null light entry is unmarked so that quadrant alone can be retried.
                NotifyLoadCancelled1x1Light(kv.Key);
            }
        }
    }

    private IEnumerator LoadLightQuadrant(IntVector2 coords)
    {
        // Marking here also covers refreshes, where the coordinate is usually still marked.
        loadTriggeredLight.Add(coords);

        LightQuadrant currentlyLoadedQuadrant = null;
        // Any existing quadrant (null if none) is handed to the request along with the center
        // tile.
        loadedLightQuadrants.TryGetValue(coords, out currentlyLoadedQuadrant);

        int quadrantCenterX = coords.x * 15 + 7;
        int quadrantCenterY = coords.y * 15 + 7;
        LightQuadrantRequest request = new LightQuadrantRequest(currentlyLoadedQuadrant, quadrantCenterX, quadrantCenterY, 8);
        RequestQueue.Instance.Add(request);
        yield return mb.StartCoroutine(request.WaitForCompletion());

        if (!request.WasSuccessful())
        {
            // Unmarking on failure also drops a refresh mark, so the next call retries even though
            // old data remains stored.
            loadTriggeredLight.Remove(coords);
            yield break;
        }

        LightQuadrant lightQuadrant = request.response;
        StoreLightQuadrant(coords, lightQuadrant);
    }

    private IEnumerator Load3x3LightQuadrants(IntVector2 centerCoords)
    {
        // All nine are marked, including ones that did not need loading, and a failure unmarks all
        // nine.
        NotifyLoadTriggered3x3Light(centerCoords);

        // Only already-loaded light quadrants are put in, so the request receives the current data
        // for those coordinates.
        Dictionary<IntVector2, LightQuadrant> lightQuadrants = new Dictionary<IntVector2, LightQuadrant>();
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                IntVector2 coords = new IntVector2(centerCoords.x + x, centerCoords.y + y);
                LightQuadrant currentlyLoadedQuadrant = null;
                loadedLightQuadrants.TryGetValue(coords, out currentlyLoadedQuadrant);

                if (currentlyLoadedQuadrant != null)
                {
                    lightQuadrants[coords] = currentlyLoadedQuadrant;
                }
            }
        }

        int quadrantCenterX = centerCoords.x * 15 + 7;
        int quadrantCenterY = centerCoords.y * 15 + 7;
        BatchedLightQuadrantRequest request = new BatchedLightQuadrantRequest(lightQuadrants, quadrantCenterX, quadrantCenterY, 7, centerCoords);
        RequestQueue.Instance.Add(request);
        yield return mb.StartCoroutine(request.WaitForCompletion());

        if (!request.WasSuccessful())
        {
            NotifyLoadCancelled3x3Light(centerCoords);
            yield break;
        }

        // What gets stored is the contents of the dictionary handed to the request once it has
        // completed.
        foreach (KeyValuePair<IntVector2, LightQuadrant> kv in lightQuadrants)
        {
            StoreLightQuadrant(kv.Key, kv.Value);
        }
    }

    private void NotifyLoadTriggered1x1Complete(IntVector2 coords)
    {
        loadTriggeredComplete.Add(coords);
    }

    private void NotifyLoadTriggered1x1Light(IntVector2 coords)
    {
        loadTriggeredLight.Add(coords);
    }

    private void NotifyLoadCancelled1x1Complete(IntVector2 coords)
    {
        loadTriggeredComplete.Remove(coords);
    }

    private void NotifyLoadCancelled1x1Light(IntVector2 coords)
    {
        loadTriggeredLight.Remove(coords);
    }

    private void NotifyLoadTriggered3x3Complete(IntVector2 centerCoords)
    {
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                IntVector2 coords = new IntVector2(centerCoords.x + x, centerCoords.y + y);
                loadTriggeredComplete.Add(coords);
            }
        }
    }

    private void NotifyLoadTriggered3x3Light(IntVector2 centerCoords)
    {
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                IntVector2 coords = new IntVector2(centerCoords.x + x, centerCoords.y + y);
                loadTriggeredLight.Add(coords);
            }
        }
    }

    private void NotifyLoadCancelled3x3Complete(IntVector2 centerCoords)
    {
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                IntVector2 coords = new IntVector2(centerCoords.x + x, centerCoords.y + y);
                loadTriggeredComplete.Remove(coords);
            }
        }
    }

    private void NotifyLoadCancelled3x3Light(IntVector2 centerCoords)
    {
        for (int y = -1; y <= 1; ++y)
        {
            for (int x = -1; x <= 1; ++x)
            {
                IntVector2 coords = new IntVector2(centerCoords.x + x, centerCoords.y + y);
                loadTriggeredLight.Remove(coords);
            }
        }
    }

    private void StoreCompleteQuadrant(IntVector2 coords, CompleteQuadrant quadrant)
    {
        loadedCompleteQuadrants[coords] = quadrant;

        // At most one quadrant is evicted per store, so the count stays at most one above the
        // limit after each call.
        if (loadedCompleteQuadrants.Count > loadedQuadrantNumberLimit)
        {
            FreeOneQuadrant();
        }
    }

    private void StoreLightQuadrant(IntVector2 coords, LightQuadrant quadrant)
    {
        loadedLightQuadrants[coords] = quadrant;
    }

    private void StoreRegionalTopData(IntVector2 coords, RankingInfo rankingInfo)
    {
        loadedRegionalTop[coords] = rankingInfo;
    }

    public void PrintState()
    {
 
    }

    /// <summary>
    /// Unmarking the evicted quadrant lets ShouldLoadCompleteQuadrant request it again later. Its
    /// light quadrant stays cached.
    /// </summary>
    private void FreeOneQuadrant()
    {
        IntVector2 chosenCoordToFree = ChooseQuadrantToFree();
        loadedCompleteQuadrants.Remove(chosenCoordToFree);
        loadTriggeredComplete.Remove(chosenCoordToFree);
    }

    private IntVector2 ChooseQuadrantToFree()
    {
        // The quadrant holding the player's castle is never chosen.
        IntVector2 playerQuadrantCoords = QuadrantManager.GetQuadrantContainingPoint(CacheMap.GetPlayerCastleXY());

        float maxDist = 0.0f;
        IntVector2 farthestCoord = null;
        foreach (IntVector2 coords in this.loadedCompleteQuadrants.Keys)
        {
            if (coords == playerQuadrantCoords)
            {
                continue;
            }

            float dist = IntVector2.CartesianDistance(coords, lastCoordRequested);
            // A strict comparison keeps the first of equally distant quadrants in dictionary
            // enumeration order.
            if (dist > maxDist)
            {
                farthestCoord = coords;
                maxDist = dist;
            }
        }
        return farthestCoord;
    }

    public bool TryGetCompleteQuadrant(IntVector2 coords, out CompleteQuadrant completeQuadrant)
    {
        return loadedCompleteQuadrants.TryGetValue(coords, out completeQuadrant);
    }

    public bool TryGetLightQuadrant(IntVector2 coords, out LightQuadrant lightQuadrant)
    {
        return loadedLightQuadrants.TryGetValue(coords, out lightQuadrant);
    }

    public bool TryGetRegionalTopData(IntVector2 coords, out RankingInfo info)
    {
        return loadedRegionalTop.TryGetValue(coords, out info);
    }

    /// <summary>
    /// Returns MapRegion.Invalid whenever the complete quadrant is not cached.
    /// </summary>
    public MapRegion GetTerrainAtWorldXY(IntVector2 worldPos, bool triggerLoadIfNotFound)
    {
        CompleteTile complete = GetCompleteTileAtWorldXY(worldPos, triggerLoadIfNotFound);
        if (complete != null)
        {
            return complete.region;
        }
        return MapRegion.Invalid;
    }

    /// <summary>
    /// Returns null until the complete quadrant is cached. With triggerLoadIfNotFound it may start
    /// one load, which can be a light-only load when the complete one is already marked.
    /// </summary>
    public CompleteTile GetCompleteTileAtWorldXY(IntVector2 worldPos, bool triggerLoadIfNotFound)
    {
        IntVector2 quadrantCoords = QuadrantManager.GetQuadrantContainingPoint(worldPos);
        CompleteQuadrant complete = null;
        bool exists = TryGetCompleteQuadrant(quadrantCoords, out complete);

        if (exists)
        {
            return complete.GetCompleteTileAtWorldXY(worldPos);
        }

        if (triggerLoadIfNotFound)
        {
            TryToLoadQuadrant(quadrantCoords);
        }

        return null;
    }

    /// <summary>
    /// Reads the light layer, not the complete one. Null means either no contents at that tile or a
    /// light quadrant that is not loaded.
    /// </summary>
    public CompleteTile.Contents GetContentsAtWorldXY(IntVector2 worldPos, bool triggerLoadIfNotFound)
    {
        IntVector2 quadrantCoords = QuadrantManager.GetQuadrantContainingPoint(worldPos);
        LightQuadrant light = null;
        bool exists = TryGetLightQuadrant(quadrantCoords, out light);

        if (exists)
        {
            return light.GetContentsAtWorldXY(worldPos);
        }

        if (triggerLoadIfNotFound)
        {
            TryToLoadQuadrant(quadrantCoords);
        }

        return null;
    }

    /// <summary>
    /// Counts non-null light quadrants anywhere in the cache. They need not form the 3x3 block
    /// around the current center.
    /// </summary>
    public bool IsQuadrantsLoaded()
    {
        int counter = 0;
        foreach (KeyValuePair<IntVector2, LightQuadrant> kv in this.loadedLightQuadrants)
        {
            if (kv.Value != null)
            {
                ++counter;
            }
        }

        if (counter >= quadrantsLength)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear scan over every tile of every cached complete quadrant, matching castles both
    /// standing and destroyed. Returns null when no cached tile carries that id.
    /// </summary>
    public UpperTileInfoCastle GetCastle(string castleId)
    {
        foreach (KeyValuePair<IntVector2, CompleteQuadrant> kv in this.loadedCompleteQuadrants)
        {
            CompleteTile[][] terrain = kv.Value.terrain;
            foreach (var terrainLine in terrain)
            {
                foreach (var tile in terrainLine)
                {
                    if (tile != null && tile.contents != null)
                    {
                        if (tile.contents.contentsType == UpperTile.Castle || tile.contents.contentsType == UpperTile.CastleDestroyed)
                        {
                            UpperTileInfoCastle info = tile.contents.info as UpperTileInfoCastle;
                            if (info != null)
                            {
                                if(info.Id == castleId)
                                {
                                    return info;
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }

    public UpperTileInfoCastle[] FindSuggestedCastles(int teamLevel, Vector2 teamPos, int suggestionCount)
    {
        var candidates = new List<UpperTileInfoCastle>();
        foreach (KeyValuePair<IntVector2, LightQuadrant> kv in this.loadedLightQuadrants)
        {
            var castles = kv.Value.Castles.Values;
            foreach (var castle in castles)
            {
                // Excludes castles the player cannot attack, castles under a running peace treaty
                // and the player's own castle.
                if (!castle.TooLowLevel && castle.GetPeaceTreatyRemainingTimeInSeconds() == 0f && castle.Id != PlayerId.CoreUserId)
                {
                    candidates.Add(castle);
                }
            }
        }

        // Ascending score: the level gap to max(1, teamLevel - 2), minus 10 when a mission exists
        // for the castle. For example, with teamLevel 12 the target is 10, so a level-13 castle
        // scores 3, or -7 with a mission. OrderBy is stable, so ties keep cache order.
        var sortedCandidates = candidates.OrderBy(castle => castle.GetLevelRatio(Math.Max(1, teamLevel - 2)) - (CacheMission.GetMission(castle) != null ? 10 : 0));

        var result = new List<UpperTileInfoCastle>();
        // Returns min(suggestionCount, candidate count) castles, lowest score first. teamPos does
        // not affect castle ranking.
        for(int i = 0; i < suggestionCount; ++i)
        {
            if (i < sortedCandidates.Count())
            {
                result.Add(sortedCandidates.ElementAt(i));
            }
        }

        return result.ToArray();
    }

    public UpperTileInfoQuest[] FindSuggestedQuests(int teamLevel, Vector2 teamPos, int suggestionCount)
    {
        var candidates = new List<UpperTileInfoQuest>();
        foreach (KeyValuePair<IntVector2, LightQuadrant> kv in this.loadedLightQuadrants)
        {
            var quests = kv.Value.Quests.Values;
            foreach (var quest in quests)
            {
                // Quests without a RenderObject are never suggested.
                if (quest.RenderObject != null)
                {
                    // Don't suggest barbarian quests during the tutorial
                    if (CacheTutorial.IsTutorialOver(TutorialType.Main) || quest.Mode != IngameMode.Barbarian)
                    {
                        candidates.Add(quest);
                    }
                }
            }
        }

        // Score = 5 × level gap to max(1, teamLevel) + the distance truncated to int − 10 with a
        // mission. For example, teamLevel 5, quest level 7 and distance 12.8 give 10 + 12 = 22, or
        // 12 with a mission.
        var sortedCandidates = candidates.OrderBy(quest => quest.GetLevelRatio(Math.Max(1, teamLevel)) * 5 + (int) quest.GetDistance(teamPos) - (CacheMission.GetMission(quest) != null ? 10 : 0));

        var result = new List<UpperTileInfoQuest>();
        for (int i = 0; i < suggestionCount; ++i)
        {
            if (i < sortedCandidates.Count())
            {
                result.Add(sortedCandidates.ElementAt(i));
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Scans an 11×11 block that starts at the rounded position and extends only toward +x and +y,
    /// column by column. It returns the first tile whose contents are null, which includes tiles in
    /// unloaded light quadrants. If every tile is occupied, the original position is returned
    /// unchanged.
    /// </summary>
    public Vector2 GetEmptySpaceAround(Vector2 pos)
    {
        IntVector2 intPos = new IntVector2(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y));
        for (int x = 0; x <= 10; ++x)
        {
            for (int y = 0; y <= 10; ++y)
            {
                IntVector2 checkPos = new IntVector2(intPos.x + x, intPos.y + y);
                CompleteTile.Contents contents = GetContentsAtWorldXY(checkPos, false);
                // No load is triggered here, because false is passed above.
                if (contents == null)
                {
                    return checkPos.ToVector2();
                }
            }
        }
        return pos;
    }
}
