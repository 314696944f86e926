/*
 * Pairs the upper-layer object, which may be null, with the map position of one input, and can
 * print both as text.
 */
using UnityEngine;

public class WorldMapInputControllerResult
{
	public UpperLayerObject upperLayerObject;
	public Vector2 mapPosition;

	public WorldMapInputControllerResult(UpperLayerObject upperLayerObject, Vector2 mapPosition)
	{
		this.upperLayerObject = upperLayerObject;
		this.mapPosition = mapPosition;
	}

	public override string ToString ()
	{
		return "Ulo: " + upperLayerObject + ", Pos: " + mapPosition;
	}
}
