public static class Globals
{
	/// <summary>
	/// Layers by role; values are Unity layer indices as in CollisionLayers.
	/// </summary>
	public enum Layer
	{
		ActiveChar = (int)CollisionLayers.PlayerProjectiles
	}
}
