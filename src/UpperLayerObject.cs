using UnityEngine;

/// <summary>
/// An object drawn over the map tiles, facing the camera. It hangs under its quadrant, whose local
/// plane is the map; Position is the tile inside the quadrant and WorldPosition the tile on the map.
/// </summary>
public class UpperLayerObject : MonoBehaviour
{
	protected CompleteTile.Contents _contents;
	protected IntVector2 _position;
	protected IntVector2 _worldPosition;

	public CompleteTile.Contents Contents { get { return _contents; } }
	public IntVector2 Position { get { return _position; } }
	public IntVector2 WorldPosition { get { return _worldPosition; } }

	public virtual void Setup(CompleteTile.Contents contents, IntVector2 position, IntVector2 worldPosition)
	{
		_contents = contents;
		_position = position;
		_worldPosition = worldPosition;

		PositionObject(transform, position.x + 0.5f, position.y + 0.5f);
		transform.rotation = Camera.main.transform.rotation;
	}

	/// <summary>
	/// Places a transform at map point (x, y) of its parent's plane; map y grows downwards.
	/// </summary>
	public static void PositionObject(Transform objTransform, float x, float y)
	{
		objTransform.localPosition = new Vector3(x, -y, 0f);
	}
}
