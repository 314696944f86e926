/*
 * Decorates grass tiles with two hashes. A clustered hash over blocks of 5 decides whether a tile
 * is in a tree cluster: hash % 100 below 35. A per-tile hash then picks the content. Tree tiles
 * get a tree, with better odds toward the middle of each 5-by-5 cell. Other tiles become ground,
 * an object or a big tile, or stay empty. Unlike the other regions, grass does not skip border
 * tiles.
 */
using UnityEngine;

public static class UpperTileRulesGrass {

	private const int chanceOfTreeCluster = 35;
	private const int chanceOfGround = 250;
	private const int chanceOfObject = 100;
	private const int chanceOfBig = 10;

	public static void PostProcessTile (CompleteQuadrant quadrant, CompleteTile tile, int x, int y) {
		int hash = UpperLayerBaseRules.GetHashForXYClustered(quadrant, x, y, 5);
		// chanceOfObject, which is 100, serves here as the modulus for the cluster roll.
		if(hash % UpperTileRulesGrass.chanceOfObject < UpperTileRulesGrass.chanceOfTreeCluster) {
			PostProcessTreeTile(quadrant, tile, x, y);
		} else {
			PostProcessNonTreeTile(quadrant, tile, x, y);
		}
	}

	private static void PostProcessTreeTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y) {
		int hash = UpperLayerBaseRules.GetHashForXY(quadrant, x, y);
		// Increase the likelihood as the tile approaches the center tile
		int xCenter = 2 - Mathf.Abs(DiscreteMath.Mod(quadrant.baseX + x, 5) - 2);
		int yCenter = 2 - Mathf.Abs(DiscreteMath.Mod(quadrant.baseY + y, 5) - 2);
		int chance = 7 * (xCenter + yCenter);
		if(hash % 40 < chance) {
			PostProcessTreeTile(tile, hash / 40);
		}
	}

	private static void PostProcessNonTreeTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y) {
		int hash = UpperLayerBaseRules.GetHashForXY(quadrant, x, y);
		// With hash % 1000, values below 250 give ground, 250 to 349 an object, and 350 to 359 a
		// big tile; 360 and above leave the tile empty.
		if(hash % 1000 < UpperTileRulesGrass.chanceOfGround) {
			PostProcessGroundTile(tile, hash / 1000);
		} else if(hash % 1000 < UpperTileRulesGrass.chanceOfGround + UpperTileRulesGrass.chanceOfObject) {
			PostProcessObjectTile(tile, hash / 1000);
		} else if(hash % 1000 < UpperTileRulesGrass.chanceOfGround + UpperTileRulesGrass.chanceOfObject + UpperTileRulesGrass.chanceOfBig) {
			UpperLayerBaseRules.PostProcessBigTile(quadrant, tile, x, y, hash / 1000, MapRegion.Grass, UpperTile.GrassBig);
		}
	}

	private static void PostProcessTreeTile(CompleteTile tile, int hash) {
		tile.contents = new CompleteTile.Contents(UpperTile.GrassTree, hash);
	}
	
	private static void PostProcessGroundTile(CompleteTile tile, int hash) {
		tile.contents = new CompleteTile.Contents(UpperTile.GrassGround, hash);
	}

	private static void PostProcessObjectTile(CompleteTile tile, int hash) {
		tile.contents = new CompleteTile.Contents(UpperTile.GrassObject, hash);
	}
}
