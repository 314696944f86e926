using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle camera. It follows the team's camera target and, unless told to look at the target
/// only, widens its aim to take in enemies near the target and any registered objects of interest.
/// It never shows past the mode's limits, and can shake (Tremor) or hold still (Freeze). The tuning
/// is the CameraProperties entry for the current game mode, read every frame.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
	private class Interest
	{
		public Transform transform;
		public Bounds bounds;
		public bool followTransform;
	}

	private static CameraController _instance = null;

	public CameraProperties[] gameModeCameraProperties;
	public Transform target;

	private CameraProperties _properties = new CameraProperties();
	private IngameModeController _modeController;
	private List<Interest> _interests = new List<Interest>();
	private Vector2 _limits = new Vector2(float.MinValue, float.MaxValue);
	private bool _frozen;
	private bool _focusTargetOnly;
	private bool _ignoreEnemies;
	private float _velocityX;
	private float _tremorMagnitude;
	private float _tremorEnd;

	public static CameraController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(CameraController)) as CameraController;
			}
			return _instance;
		}
	}

	public float X
	{
		get
		{
			return transform.position.x;
		}
	}

	public float Size
	{
		get
		{
			return camera.orthographicSize;
		}
	}

	public float Aspect
	{
		get
		{
			return camera.aspect;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Picks the tuning of the level's mode; without an entry for it, the first one.
	/// </summary>
	public void Init(IngameModeController modeController)
	{
		_modeController = modeController;
		IngameMode mode = LevelManager.GetInstance().modeDescriptor.mode;
		CameraProperties properties = Array.Find(gameModeCameraProperties, entry => entry.gameMode == mode);
		if (properties == null && gameModeCameraProperties.Length > 0)
		{
			properties = gameModeCameraProperties[0];
		}
		if (properties != null)
		{
			_properties = properties;
		}
		camera.orthographicSize = _properties.MainCameraSize;
	}

	public void SetFocus(Transform focus)
	{
		target = focus;
	}

	/// <summary>
	/// True: only the target counts; enemies and objects of interest are left out of the aim.
	/// </summary>
	public void EnableFocusTarget(bool enable)
	{
		_focusTargetOnly = enable;
	}

	public void SetToIgnoreEnemies(bool ignore)
	{
		_ignoreEnemies = ignore;
	}

	public void Freeze()
	{
		_frozen = true;
	}

	public void Unfreeze()
	{
		_frozen = false;
	}

	/// <summary>
	/// x and y are the leftmost and rightmost world x the camera may show.
	/// </summary>
	public void SetCameraLimits(Vector2 limits)
	{
		_limits = limits;
	}

	public void Tremor(float magnitude, float time)
	{
		_tremorMagnitude = magnitude;
		_tremorEnd = Time.time + time;
	}

	/// <summary>
	/// bounds is kept in world space, or moves with transform when followTransform is set. The entry
	/// goes when its transform is destroyed.
	/// </summary>
	public void RegisterInterestObject(Transform interest, Bounds bounds, bool followTransform)
	{
		Interest entry = new Interest();
		entry.transform = interest;
		entry.bounds = bounds;
		entry.followTransform = followTransform;
		_interests.Add(entry);
	}

	public void ClearInterestList()
	{
		_interests.Clear();
	}

	private void LateUpdate()
	{
		camera.orthographicSize = _properties.MainCameraSize;
		Vector3 position = transform.position;
		if (!_frozen && target != null)
		{
			float x = Mathf.SmoothDamp(position.x, GetDesiredX(), ref _velocityX, _properties.smoothTime, _properties.maxSpeed);
			float y = _properties.lockY ? _properties.cameraHeight : target.position.y + _properties.playerYOffset;
			position = new Vector3(ClampToLimits(x), y, position.z);
		}
		transform.position = position;
		if (Time.time < _tremorEnd)
		{
			transform.position += new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f) * _tremorMagnitude;
		}
	}

	/// <summary>
	/// The middle of everything in view, at most enemyMaxXOffset away from the target, plus the
	/// player offset.
	/// </summary>
	private float GetDesiredX()
	{
		float targetX = target.position.x;
		float minX = targetX;
		float maxX = targetX;
		if (!_focusTargetOnly)
		{
			if (!_ignoreEnemies && _properties.getFriendsAndEnemies && _modeController != null && _modeController.enemies != null)
			{
				foreach (CharController enemy in _modeController.enemies)
				{
					if (enemy != null && !enemy.IsDead() && Distance.X(enemy.X, targetX) < _properties.radiusMax)
					{
						minX = Mathf.Min(minX, enemy.X);
						maxX = Mathf.Max(maxX, enemy.X);
					}
				}
			}
			_interests.RemoveAll(entry => entry.transform == null);
			foreach (Interest entry in _interests)
			{
				Bounds bounds = entry.bounds;
				if (entry.followTransform)
				{
					bounds.center = entry.transform.position;
				}
				minX = Mathf.Min(minX, bounds.min.x);
				maxX = Mathf.Max(maxX, bounds.max.x);
			}
		}
		float middle = Mathf.Clamp((minX + maxX) * 0.5f, targetX - _properties.enemyMaxXOffset, targetX + _properties.enemyMaxXOffset);
		return middle + _properties.playerXOffset;
	}

	private float ClampToLimits(float x)
	{
		float halfWidth = Size * Aspect;
		if (_limits.y - _limits.x <= halfWidth * 2f)
		{
			return (_limits.x + _limits.y) * 0.5f;
		}
		return Mathf.Clamp(x, _limits.x + halfWidth, _limits.y - halfWidth);
	}
}
