/*
 * Places a HUD object at a target and rotates it about Z by an angle. For a target in the world,
 * the GUI camera positions the object; otherwise the target's position plus an offset is used
 * through Vector3Util.MoveXY. Each setter and Setup re-place the object at once, and LateUpdate
 * repeats this every frame only when UpdatePositionEveryFrame is on.
 */
using UnityEngine;

public class PositionOnHUD : MonoBehaviour 
{
	private Transform _target;
	private float _angle;
	private bool _updatePosition;
	private bool _isTargetInWorld;
	private Vector3 _offset;
	private Quaternion _rotation;


	public Transform Target { 
		get {
			return _target;
		}
		set
		{
			_target = value;
			UpdatePosition();
		}
	}
	
	public float Angle { 
		get {
			return _angle;
		}
		set
		{
			_angle = value;
			UpdateRotation();
		}
	}
	
	public bool UpdatePositionEveryFrame { 
		get {
			return _updatePosition;
		}
		set
		{
			_updatePosition = value;
		}
	}
		
	public bool IsTargetInWorld { 
		get {
			return _isTargetInWorld;
		}
		set
		{
			_isTargetInWorld = value;
			UpdatePosition();
		}
	}
	
	public Vector2 Offset { 
		get {
			return _offset;
		}
		set
		{
			_offset = value;
			UpdatePosition();
		}
	}
	
	/// <summary>
	/// All fields are assigned before updating, so the placement is computed once with the final
	/// values, unlike setting the properties one at a time.
	/// </summary>
	public void Setup(Transform target, Vector2 offset, float angle, bool updatePositionEveryFrame, bool isTargetInWorld)
	{
		_target = target;
		_angle = angle;
		_updatePosition = updatePositionEveryFrame;
		_isTargetInWorld = isTargetInWorld;
		_offset = offset;
		
		UpdateRotation();
		UpdatePosition();
	}

	public void SetOffset(Vector3 offset)
	{
		_offset = offset;
		UpdatePosition();
	}
	
	void UpdatePosition()
	{
		// With no target the object keeps its last position.
		if (_target != null)
		{
			if (_isTargetInWorld)
			{
				GUICamera.Instance.PositionHUDBasedOnWorldPosition(this.gameObject, _target.position, _offset);
			}
			else
			{
				// When the offset comes from Offset or Setup it is a Vector2, so its z is 0 and
				// only x and y shift the target position.
				transform.position = Vector3Util.MoveXY(transform.position, _target.position + _offset);
			}
		}
	}
	
	void UpdateRotation()
	{
		_rotation = Quaternion.Euler(0, 0, _angle);
		transform.rotation = _rotation;
	}

    /// <summary>
    /// Runs after the Update calls, so a target moved during Update is followed in the same frame.
    /// </summary>
    void LateUpdate()
	{
		if (_updatePosition)
			UpdatePosition();
	}
}
