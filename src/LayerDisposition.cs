/*
 * Chooses between two layer placements: foreground (0) or background (1).
 */
using UnityEngine;

public enum LayerDisposition
{
	ForegroundLayerDisposition,
	BackgroundLayerDisposition
}
