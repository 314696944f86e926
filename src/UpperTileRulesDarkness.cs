/*
 * Chooses darkness decorations from a hash of the tile's position, and skips tiles on a border,
 * diagonals included. Where hash % 100 is below 5 a big tile is tried, from 5 to 24 a small one is
 * placed, and above that the tile stays empty. hash / 100 is passed on as the variant.
 */
using UnityEngine;

public static class UpperTileRulesDarkness {

	private const int chanceOfBig = 5;
	private const int chanceOfSmall = 20;

	public static void PostProcessTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y) {
		int hash = UpperLayerBaseRules.GetHashForXY(quadrant, x, y);
		if (!quadrant.IsTileBorderConsideringDiagonal(x, y)) {
			if(hash % 100 < chanceOfBig) {
				UpperLayerBaseRules.PostProcessBigTile(quadrant, tile, x, y, hash / 100, MapRegion.Darkness, UpperTile.DarknessBig);
			} else if(hash % 100 < UpperTileRulesDarkness.chanceOfBig + UpperTileRulesDarkness.chanceOfSmall) {
				tile.contents = new CompleteTile.Contents(UpperTile.DarknessSmall, hash / 100);
			}
		}
	}
}
