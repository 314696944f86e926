/*
 * Keeps the camera at a fixed 30/45-degree rotation and a fixed distance from a target point on
 * the ground plane, and reports every change of that point to the map controller. The point moves
 * through drag input, an instant jump, or smooth movement in Update. Map positions become world
 * positions as x to x and y to negative z; integer tiles are shifted half a tile to their centers.
 * Init must run first, because it sets the controller and the offset.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class WorldMapCameraController : MonoBehaviour
{
	private MapController _mapController;
	private Vector3 _targetPoint;

	private Vector3 _autoMoveTarget;
	private bool _autoMoveTargetEnabled = false;
	
	private Vector3 _targetToCameraOffset;

	private Transform _cameraTransform;

	public Transform CameraTransform
	{
		get { return _cameraTransform; }
	}

	public void Init(MapController mapController) {
		this._mapController = mapController;

		this._targetPoint = Vector3.zero;
		// Rotate the camera to X 30 Y 45, will look to 0 0 0
		this.transform.rotation = Quaternion.Euler(30f, 45f, 0);
		// Rotate vertical unitary vector with previous roll
		// Multiply it by certain amount that defines how far the camera will be from the target
		this._targetToCameraOffset = (this.transform.rotation * (Vector3.back)) * 100f;

		this._cameraTransform = gameObject.transform;
	}

	public void ProcessInput(Vector3 delta) {
		Vector3 widthdirection = Quaternion.Euler(0, 45, 0) * new Vector3(-delta.x, 0f, -2.0f * delta.y);
		// Turns the pixel drag into world units through orthographic size per screen pixel. The
		// vertical part is doubled and turned 45 degrees to match the camera's yaw.
		Vector3 alpha = widthdirection * (2 * camera.orthographicSize / Screen.height);
		Vector3 newTargetPoint = _targetPoint + alpha;
		Vector2 trueNewTargetPosition = WorldPointToTilePoint(newTargetPoint);
		// The dragged target is clamped to the world's usable bounds, and any smooth move in
		// progress is cancelled.
		Vector2 trueClampNewTargetPosition = CacheMap.GetWorldUsableBounds().ClampPoint(trueNewTargetPosition);
		CenterOnMapPositionImmediate(trueClampNewTargetPosition);

		_autoMoveTargetEnabled = false;
	}

	private void Update() {
		if(this._autoMoveTargetEnabled) {
			float distance = Vector3.Distance(this._targetPoint, this._autoMoveTarget);
			// Speed grows with the square of the distance and is capped at 40 units per second; at
			// distance 3 it is 2 + 3 + 9 = 14.
			float curve = 2f + distance*1f + (distance*distance)*1f;
			curve = Mathf.Min(curve, 40);
			float movementDistance = curve * Time.deltaTime;
			Vector3 next = Vector3.MoveTowards(this._targetPoint, this._autoMoveTarget, movementDistance);
			// The distance is measured before this frame's step, so the step that starts within
			// 0.2 units is the last one.
			if(Vector3.Distance(this._targetPoint, this._autoMoveTarget) < 0.2f) {
				this._autoMoveTargetEnabled = false;
			}
			this.CenterOnTargetPosition(next);
		}
	}

	public void CenterOnMapPositionImmediate(Vector2 position) {
		this.CenterOnTargetPosition(TilePointToWorldPoint(position));
	}

	public void CenterOnMapPositionSmoothed(Vector2 position) {
		this._autoMoveTarget = TilePointToWorldPoint(position);
		this._autoMoveTargetEnabled = true;
	}

	public void CenterOnTargetPositionSmoothed(Vector2 position, Vector3 quadrantPosition) {
		this._autoMoveTarget = TilePointToWorldPoint(position) + quadrantPosition;
		this._autoMoveTargetEnabled = true;
	}

	private void CenterOnTargetPosition(Vector3 newTargetPoint) {
		this._targetPoint = newTargetPoint;
		this._mapController.NotifyTargetChange(new Vector2(this._targetPoint.x / 1f, 
														  -this._targetPoint.z / 1f));
		Vector3 newPosition = this._targetPoint + this._targetToCameraOffset;
		// Set the new position using the target position + the offset
		this.transform.position = newPosition;
	}

	public Vector2 TilePointToCameraPoint(Vector2 tilePoint) {
		Vector3 p = TilePointToWorldPoint(tilePoint);
		Vector3 screenPoint = camera.WorldToScreenPoint(p);
		return screenPoint.XY();
	}

	public static Vector3 TilePointToWorldPoint(Vector2 tilePoint) {
		return new Vector3(tilePoint.x * 1f, 0, -tilePoint.y * 1f);
	}

	/// <summary>
	/// Integer tiles map to their centers; tile (2, 3) gives world (2.5, 0, -3.5).
	/// </summary>
	public static Vector3 TilePointToWorldPoint(IntVector2 tilePoint) {
		return new Vector3((tilePoint.x + 0.5f) * 1f, 0, -(tilePoint.y + 0.5f) * 1f);
	}

	public static Vector2 WorldPointToTilePoint(Vector3 worldPoint) {
		return new Vector2(worldPoint.x, -worldPoint.z);
	}

	private void OnDrawGizmos() {
		Gizmos.DrawWireSphere(this._targetPoint, 5f);
	}
}
