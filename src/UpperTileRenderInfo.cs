/*
 * Holds the texture coordinates and the size used to draw one upper-layer tile.
 */
using UnityEngine;

public class UpperTileRenderInfo {

	public Vector2[] uvs;
	public float width;
	public float height;

	public UpperTileRenderInfo(Vector2[] uvs, float width, float height) {
		this.uvs = uvs;
		this.width = width;
		this.height = height;
	}
}
