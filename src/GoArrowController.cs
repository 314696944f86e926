/*
 * Shows an on-screen arrow toward a target that is too far left or right of the team's middle, and
 * removes it once the target is back in range. The owner must call Update each frame, set the
 * target and call Dispose when done.
 */
using UnityEngine;

public class GoArrowController
{
	private Transform _currentTarget;

	private GameObject _goArrowDisplayed;

	private LevelManager _levelManager;

	private float _distanceToDisappear;

	public GoArrowController(LevelManager lm, float distanceToDisappear = -1f)
	{
		_currentTarget = null;
		_goArrowDisplayed = null;
		_levelManager = lm;
		if (distanceToDisappear < 0f)
		{
			// The default distance is half the main camera's visible width: size 5 and aspect 1.6
			// give 8.
			_distanceToDisappear = Camera.main.aspect * Camera.main.orthographicSize;
		}
		else
		{
			_distanceToDisappear = distanceToDisappear;
		}
	}

	public void Dispose()
	{
		_currentTarget = null;
		if (_goArrowDisplayed != null)
		{
			Object.Destroy(_goArrowDisplayed);
		}
	}

	public void Update()
	{
		int goArrowDirection = GetGoArrowDirection();
		if (goArrowDirection != 0)
		{
			if (_goArrowDisplayed == null)
			{
				// Prefab and position are chosen only when the arrow is created, at the GUI
				// camera's left or right edge; it stays until the direction returns to 0.
				_goArrowDisplayed = Object.Instantiate(PrefabBankTutorial.Instance.GetGoArrowForDirection(goArrowDirection)) as GameObject;
				Camera camera = GUICamera.Instance.camera;
				float x = camera.orthographicSize * camera.aspect * (float)goArrowDirection;
				float y = 0.3f * camera.orthographicSize;
				float z = -5f;
				_goArrowDisplayed.transform.position = new Vector3(x, y, z);
			}
		}
		else if (_goArrowDisplayed != null)
		{
			Object.Destroy(_goArrowDisplayed);
			_goArrowDisplayed = null;
		}
	}

	public void SetDistanceToDisapoear(float distance)
	{
		_distanceToDisappear = distance;
	}

	private int GetGoArrowDirection()
	{
		if (_currentTarget != null)
		{
			if (_currentTarget.position.x > _levelManager.team.GetMiddleTeamPositionOnTerrain().x + _distanceToDisappear)
			{
				return 1;
			}
			if (_currentTarget.position.x < _levelManager.team.GetMiddleTeamPositionOnTerrain().x - _distanceToDisappear)
			{
				return -1;
			}
			return 0;
		}
		return 0;
	}

	public void SetTarget(Transform target)
	{
		_currentTarget = target;
	}

	public bool IsDisplaying()
	{
		return _goArrowDisplayed;
	}
}
