/*
 * Chooses ice decorations for tiles that are not on a border, diagonals included. Where hash % 100
 * is below 3 a big tile is tried, and from 3 to 32 a small one is placed. hash / 100 is the
 * variant.
 */
using UnityEngine;

public static class UpperTileRulesIceland {

	private const int chanceOfBig = 3;
	private const int chanceOfSmall = 30;

	public static void PostProcessTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y) {
		int hash = UpperLayerBaseRules.GetHashForXY(quadrant, x, y);
		if (!quadrant.IsTileBorderConsideringDiagonal(x, y)) {
			if(hash % 100 < chanceOfBig) {
				UpperLayerBaseRules.PostProcessBigTile(quadrant, tile, x, y, hash / 100, MapRegion.Ice, UpperTile.IceBig);
			} else if(hash % 100 < UpperTileRulesIceland.chanceOfBig + UpperTileRulesIceland.chanceOfSmall) {
				tile.contents = new CompleteTile.Contents(UpperTile.IceSmall, hash / 100);
			}
		}
	}
}
