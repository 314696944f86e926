/*
 * Decorates the core area of a quadrant in two passes. First each fillable core tile goes to the
 * rule class for its region; then every tile still marked Blocked is cleared. Random is seeded
 * from the quadrant base so that random draws repeat for the same quadrant.
 */
using UnityEngine;

public static class UpperLayerRules {

	public static void PostProcessQuadrant(CompleteQuadrant quadrant) {
		// The products can overflow int; in C#'s default unchecked context they wrap instead of
		// throwing, and the seed is still repeatable.
		Random.seed = quadrant.baseX * 1003162753 + quadrant.baseY * 275604541;
		for (int y = quadrant.CoreLimitY - 1; y >= quadrant.CoreBaseY; y--) {
			for(int x = quadrant.CoreBaseX; x < quadrant.CoreLimitX; ++x) {
				PostProcessTile(quadrant, x, y);
			}
		}
		// Blocked markers last through the whole first pass and are removed only after every tile
		// has been processed.
		for (int y = quadrant.CoreLimitY - 1; y >= quadrant.CoreBaseY; y--) {
			for(int x = quadrant.CoreBaseX; x < quadrant.CoreLimitX; ++x) {
				CompleteTile tile = quadrant.terrain[y][x];
				if(tile.contents != null && tile.contents.contentsType == UpperTile.Blocked) {
					tile.contents = null;
				}
			}
		}
	}

	private static void PostProcessTile(CompleteQuadrant quadrant, int x, int y) {
		CompleteTile tile = quadrant.terrain[y][x];
		if(quadrant.CanTileBeFilled(x, y)) {
			// Regions without a case here are left as they are.
			switch(tile.region) { 
			case MapRegion.Mountain: UpperTileRulesMountain.PostProcessTile(quadrant, tile, x, y);break;
			case MapRegion.Grass: UpperTileRulesGrass.PostProcessTile(quadrant, tile, x, y);break;
			case MapRegion.Forest: UpperTileRulesForest.PostProcessTile(quadrant, tile, x, y);break;
			case MapRegion.Darkness: UpperTileRulesDarkness.PostProcessTile(quadrant, tile, x, y);break;
			case MapRegion.Ice: UpperTileRulesIceland.PostProcessTile(quadrant, tile, x, y);break;
			}
		}
	}
}
