using UnityEngine;

/// <summary>
/// Render queue values
/// </summary>
public static class RenderQueue {
	/// <summary>
	/// Represents the queue in which the background should be rendered
	/// </summary>
	public const int Background = 1000;

	/// <summary>
	/// Represents the queue in which the geometry should be rendered
	/// </summary>
	public const int Geometry = 2000;

	/// <summary>
	/// Represents the queue in which the rest should be rendered
	/// </summary>
	public const int Transparent = 3000;

	/// <summary>
	/// Represents the queue in which the overlay should be rendered
	/// </summary>
	public const int Overlay = 4000;
}
