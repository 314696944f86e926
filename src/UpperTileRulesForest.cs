/*
 * Chooses forest decorations from a hash of the tile's position, and skips tiles on a border,
 * diagonals included. Where hash % 100 is below 10 a huge tile is tried, from 10 to 19 a big one,
 * and from 20 to 69 a small one; higher values leave the tile empty. hash / 100 selects the
 * variant.
 */
using UnityEngine;

public static class UpperTileRulesForest {

	private const int chanceOfHuge = 10;
	private const int chanceOfBig = 10;
	private const int chanceOfSmall = 50;

	public static void PostProcessTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y) {
		int hash = UpperLayerBaseRules.GetHashForXY(quadrant, x, y);
		if (!quadrant.IsTileBorderConsideringDiagonal(x, y)) {
			if (hash % 100 < UpperTileRulesForest.chanceOfHuge) {
				UpperLayerBaseRules.PostProcessHugeTile(quadrant, tile, x, y, hash / 100, MapRegion.Forest, UpperTile.ForestHuge);
			} else if(hash % 100 < UpperTileRulesForest.chanceOfHuge + UpperTileRulesForest.chanceOfBig) {
				UpperLayerBaseRules.PostProcessBigTile(quadrant, tile, x, y, hash / 100, MapRegion.Forest, UpperTile.ForestBig);
			} else if(hash % 100 < UpperTileRulesForest.chanceOfHuge + UpperTileRulesForest.chanceOfBig + UpperTileRulesForest.chanceOfSmall) {
				tile.contents = new CompleteTile.Contents(UpperTile.ForestSmall, hash / 100);
			}
		}
	}
}
