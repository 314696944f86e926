/*
 * Chooses mountain decorations for tiles that are not on a border, diagonals included. Where hash
 * % 100 is below 1 a huge tile is tried, from 1 to 20 a big one, and from 21 to 30 a small one;
 * the rest stay empty. hash / 100 is the variant.
 */
using UnityEngine;

public static class UpperTileRulesMountain {

	private const int chanceOfHuge = 1;
	private const int chanceOfBig = 20;
	private const int chanceOfSmall = 10;

	public static void PostProcessTile(CompleteQuadrant quadrant, CompleteTile tile, int x, int y) {
		int hash = UpperLayerBaseRules.GetHashForXY(quadrant, x, y);
		if (!quadrant.IsTileBorderConsideringDiagonal(x, y)) {
			if (hash % 100 < chanceOfHuge) {
				UpperLayerBaseRules.PostProcessHugeTile(quadrant, tile, x, y, hash / 100, MapRegion.Mountain, UpperTile.MountainHuge);
			} else if(hash % 100 < chanceOfHuge + UpperTileRulesMountain.chanceOfBig) {
				UpperLayerBaseRules.PostProcessBigTile(quadrant, tile, x, y, hash / 100, MapRegion.Mountain, UpperTile.MountainBig);
			} else if(hash % 100 < chanceOfHuge + UpperTileRulesMountain.chanceOfBig + UpperTileRulesMountain.chanceOfSmall) {
				tile.contents = new CompleteTile.Contents(UpperTile.MountainSmall, hash / 100);
			}
		}
	}
}
