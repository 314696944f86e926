/*
 * Turns mouse or first-finger touch input on the world map into either a tap, which is resolved to
 * a picked map object and a map-plane point, or a drag, whose screen-space step is passed to the
 * camera controller. Each Update call reads the input via GetTouch, which records start, last and
 * press-time state per press, then drops the input if either end hits the GUI layer. Only taps
 * produce a result object; drags and idle frames return null.
 */
using UnityEngine;

public partial class WorldMapInputController
{
	// Inernal values
	private Vector3[] _touchStartPos	= new Vector3[5];
	private Vector3[] _touchLastPos		= new Vector3[5];
	private float[]	  _touchDownTime	= new float[5];

	private Vector3   _mouseStartPos;
	private Vector3   _mouseLastPos;
	private float	  _mouseButtonDownTime;

	/// <summary>
	/// Seconds between press and release below which a release counts as a tap: a release 0.1 s
	/// after the press is a tap, and one after 0.3 s is a drag.
	/// </summary>
	const float _maxTouchDurationToConsiderTap = 0.15f;
	
	private Vector3   _oldInputPosition = Vector3.zero;
	private Plane	  _mapPlane;

	private WorldMapCameraController _cameraController;
	public bool _isDragging = false;

	public WorldMapInputController(WorldMapCameraController cameraController )
	{
		_cameraController = cameraController;
		_mapPlane = new Plane( Vector3.up, 0 );
	}
	
	public WorldMapInputControllerResult Update()
	{
		Vector3 touchStart;
		Vector3 touchEnd;
		InputType inputType;
		bool hasTouch = GetTouch( out touchStart, out touchEnd, out inputType );

		_isDragging = false;		
		
		if( hasTouch )
		{
			// If either end of the gesture lands on the GUI layer, the whole input is swallowed,
			// so there is no tap result and no camera move.
			if( InputCapturedByGUI( touchStart ) || InputCapturedByGUI( touchEnd ) )
			{
				return null;
			}
			switch( inputType )
			{
				case InputType.Tap:
					return ProcessTouch( touchEnd );
					
				case InputType.Drag:
					_isDragging = true;
					// The delta covers only the step since the last reported position, not the
					// distance since the press.
					_cameraController.ProcessInput( touchEnd - touchStart );
					return null;
			}
		}
		return null;
	}

	private bool GetTouch( out Vector3 resultStart, out Vector3 resultEnd, out InputType inputType )
	{
		if( Input.touchCount > 0 )
		{
			return GetTouchFromTouchInput( out resultStart, out resultEnd, out inputType );
		}
		else
		{
			return GetTouchFromMouseInput( out resultStart, out resultEnd, out inputType );
		}
	}

	/// <summary>
	/// Returns true only while a drag is flagged and the current end point is over 100 screen units
	/// from the point stored on the last call without a drag. The GetTouch call here also updates
	/// the last positions that Update reads.
	/// </summary>
	public bool IsDragging() {
		
		Vector3 touchStart, touchEnd;
		InputType inputType;
		GetTouch( out touchStart, out touchEnd, out inputType );
		if ( _isDragging && _oldInputPosition != Vector3.zero ) {

			var distance = Vector3.Distance(_oldInputPosition, touchEnd);
			if ( distance > 100 )
				return true;
		} else {
		
			_oldInputPosition = touchEnd;
		}
		
		return false;
		
	}
	
	// Returns true if there are touches to analyze
	private bool GetTouchFromMouseInput ( out Vector3 resultStart, out Vector3 resultEnd, out InputType inputType )
	{
		// A press and a release in the same frame set the press time first, so the release
		// measures zero elapsed time and reports a tap.
		if ( Input.GetButtonDown( "Fire1" ) )
		{
			_mouseStartPos = Input.mousePosition;
			_mouseLastPos = _mouseStartPos;
			_mouseButtonDownTime = Time.time;
		}		
		if ( Input.GetButtonUp( "Fire1" ) )
		{
			resultEnd = Input.mousePosition;
			// A release under 0.15 s after the press is a tap; a slower one is reported as a drag
			// spanning from the last held position to release.
			inputType = (Time.time - _mouseButtonDownTime < _maxTouchDurationToConsiderTap)? InputType.Tap : InputType.Drag; 
			resultStart = ( inputType == InputType.Tap ) ? _mouseStartPos : _mouseLastPos;
			return true;
		}
		if ( Input.GetButton( "Fire1" ) )
		{
			resultStart = _mouseLastPos;
			resultEnd = Input.mousePosition;
			_mouseLastPos = resultEnd;
			inputType = InputType.Drag;
			return true;
		}
		resultStart = Vector3.zero;
		resultEnd =  Vector3.zero;
		inputType = InputType.Tap;
		return false;
	}

	// Returns true if there are touches to analyze; the first touch is read as the mouse button is
	private bool GetTouchFromTouchInput ( out Vector3 resultStart, out Vector3 resultEnd, out InputType inputType )
	{
		Touch touch = Input.GetTouch( 0 );
		int finger = touch.fingerId % _touchStartPos.Length;
		Vector3 position = touch.position;
		if ( touch.phase == TouchPhase.Began )
		{
			_touchStartPos[finger] = position;
			_touchLastPos[finger] = position;
			_touchDownTime[finger] = Time.time;
		}
		if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
		{
			resultEnd = position;
			inputType = (Time.time - _touchDownTime[finger] < _maxTouchDurationToConsiderTap)? InputType.Tap : InputType.Drag;
			resultStart = ( inputType == InputType.Tap ) ? _touchStartPos[finger] : _touchLastPos[finger];
			return true;
		}
		// Began, Moved and Stationary phases all reach here as a drag from the last position, so a
		// new touch gives a zero-length drag on its first frame.
		resultStart = _touchLastPos[finger];
		resultEnd = position;
		_touchLastPos[finger] = position;
		inputType = InputType.Drag;
		return true;
	}

	private bool InputCapturedByGUI( Vector3 touch )
	{
		var ray = new Ray( GUICamera.Instance.camera.ScreenToWorldPoint( touch ), GUICamera.Instance.transform.forward );
		return Physics.Raycast( ray, Mathf.Infinity, 1 << 14 );
	}
	
	private WorldMapInputControllerResult ProcessTouch( Vector3 touch )
	{				
		float minDistance = float.MaxValue;
		UpperLayerObject touchedObject = null;
		Ray ray = new Ray( Camera.main.ScreenToWorldPoint( touch ), Camera.main.transform.forward );
		
		RaycastHit[] raycastHits = Physics.RaycastAll( ray );
		// Among the hits that carry an UpperLayerObject, the one whose box collider centre lies
		// closest to the ray wins, not the nearest hit along the ray.
		foreach ( RaycastHit raycastHit in raycastHits )
		{
			UpperLayerObject testedObject = raycastHit.collider.GetComponent<UpperLayerObject>();				
			if ( testedObject != null )
			{
				Vector3 boxCenter = ( raycastHit.collider as BoxCollider ).center + raycastHit.collider.transform.position;
				float distance = Vector3Util.DistancePointToRay( ray, boxCenter );
				if ( ( distance < minDistance ) )
				{
					minDistance = distance;
					touchedObject = testedObject;
				}				
			}			
		}
				
		float ePos = 0;
		Vector3 hitPoint = Vector3.zero;
		_mapPlane.Raycast( ray, out ePos );
		hitPoint = ray.GetPoint( ePos );
		// The ray meets the horizontal plane through the origin, and the point keeps x and negates
		// z, so a hit at (3, 0, 5) gives (3, -5).
		Vector2 tp = new Vector2( hitPoint.x / 1f, -hitPoint.z / 1f );

		return new WorldMapInputControllerResult( touchedObject , tp );
	}
}
