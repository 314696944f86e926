/*
 * Holds inspector-assigned extra layers, split into back and front sets.
 */
using UnityEngine;

public class BackgroundExtraLayers : MonoBehaviour
{
	public ExtraLayer[] backLayers;
	public ExtraLayer[] frontLayers;
}
