using UnityEngine;

/// <summary>
/// Side-walking for anything that supplies a speed and a position: turns the walk asked for this
/// frame into a smoothed speed and a motion step, stopping on a target X or at the level limits.
/// Walk must be called every frame the walker should keep going.
/// </summary>
public class MovementController
{
	/// <summary>
	/// Uphill slows the walker and downhill speeds it up, within a factor of 1.5 either way.
	/// </summary>
	private const float terrainSpeedVariation = 1.5f;

	public float speedSmoothing = 10f;

	/// <summary>
	/// Fall speed in units per second that the owner applies when not standing on the terrain.
	/// </summary>
	public float gravity = 3f;

	public bool antiGravity;

	public bool isMoving;

	public Vector3 direction = Vector3.zero;

	public float speed;

	public float verticalSpeed;

	/// <summary>
	/// Sign of the walk direction the walker should face; 0 while nothing asks it to turn.
	/// </summary>
	public float currentDirection;

	public float terrainMultiplier = 1f;

	public Vector3 velocity = Vector3.zero;

	public Vector3 inAirVelocity = Vector3.zero;

	public CollisionFlags collisionFlags;

	private MovementControllerListener _listener;

	private float _input;

	private float _speedMultiplier = 1f;

	private float _movementSpeed = 1f;

	private bool _hasTarget;

	private float _targetX;

	private bool _skipLimitCheck;

	private bool _walkingBack;

	public MovementController(MovementControllerListener listener)
	{
		_listener = listener;
	}

	/// <summary>
	/// The size of direction, up to 1, scales the speed: 0.4 walks at 40%.
	/// </summary>
	public void Walk(float direction, bool skipLimitCheck)
	{
		SetInput(direction, 1f, false, 0f, skipLimitCheck, false);
	}

	public void Walk(float direction, float speedMultiplier, bool hasTarget, float targetX)
	{
		SetInput(direction, speedMultiplier, hasTarget, targetX, false, false);
	}

	/// <summary>
	/// Moves the same way but keeps the current facing.
	/// </summary>
	public void WalkBack(float direction, bool skipLimitCheck)
	{
		SetInput(direction, 1f, false, 0f, skipLimitCheck, true);
	}

	public void SetMovementSpeed(float movementSpeed)
	{
		_movementSpeed = movementSpeed;
	}

	public void Stop()
	{
		_input = 0f;
		speed = 0f;
		isMoving = false;
		_hasTarget = false;
		direction = Vector3.zero;
		currentDirection = 0f;
	}

	private void SetInput(float direction, float speedMultiplier, bool hasTarget, float targetX, bool skipLimitCheck, bool walkingBack)
	{
		_input = Mathf.Clamp(direction, -1f, 1f);
		_speedMultiplier = speedMultiplier;
		_hasTarget = hasTarget;
		_targetX = targetX;
		_skipLimitCheck = skipLimitCheck;
		_walkingBack = walkingBack;
	}

	public void UpdateSmoothedMovementDirection()
	{
		isMoving = Mathf.Abs(_input) > 0.01f;
		float targetSpeed = 0f;
		if (isMoving)
		{
			float sign = Mathf.Sign(_input);
			direction = new Vector3(sign, 0f, 0f);
			currentDirection = _walkingBack ? 0f : sign;
			terrainMultiplier = GetTerrainMultiplier(sign);
			targetSpeed = Mathf.Abs(_input) * _listener.GetSpeed() * _speedMultiplier * _movementSpeed * terrainMultiplier;
		}
		else
		{
			currentDirection = 0f;
		}
		speed = Mathf.Lerp(speed, targetSpeed, Mathf.Clamp01(speedSmoothing * Time.deltaTime));
		// The input is used up; a walker that is not asked again slows down to a stop.
		_input = 0f;
	}

	/// <summary>
	/// Horizontal step for this frame. arrived is true when the step reaches the target X or is cut
	/// at a level limit.
	/// </summary>
	public Vector3 GetActualMotion(out bool arrived)
	{
		arrived = false;
		collisionFlags = CollisionFlags.None;
		Vector3 motion = (direction * speed + inAirVelocity) * Time.deltaTime;
		motion.y = 0f;
		motion.z = 0f;
		float x = _listener.GetPosition().x;
		if (_hasTarget)
		{
			float remaining = _targetX - x;
			if (Mathf.Abs(remaining) <= Mathf.Abs(motion.x) || (motion.x != 0f && Mathf.Sign(remaining) != Mathf.Sign(motion.x)))
			{
				motion.x = remaining;
				arrived = true;
			}
		}
		LevelManager levelManager = LevelManager.GetInstance();
		if (!_skipLimitCheck && levelManager != null && levelManager.modeController != null)
		{
			float clamped = Mathf.Clamp(x + motion.x, levelManager.modeController.MinCharacterX, levelManager.modeController.MaxCharacterX);
			if (clamped != x + motion.x)
			{
				motion.x = clamped - x;
				arrived = true;
				collisionFlags = CollisionFlags.Sides;
			}
		}
		return motion;
	}

	private float GetTerrainMultiplier(float sign)
	{
		LevelManager levelManager = LevelManager.GetInstance();
		if (levelManager == null || levelManager.terrain == null)
		{
			return 1f;
		}
		float slope = levelManager.terrain.GetSlopeAtX(_listener.GetPosition().x);
		return Mathf.Clamp(1f - slope * sign, 1f / terrainSpeedVariation, terrainSpeedVariation);
	}
}
