/*
 * Walks a builder horizontally to a target while blending its virtual depth, then hands over to a
 * follow-up state. The target's y holds a virtual depth rather than a world height. OnEnter
 * records the start x, the start depth and the initial facing. Each Update takes the frame's
 * motion from the movement controller, applies gravity against the terrain, and calls
 * ArrivedAtTarget once the controller reports the walk finished.
 */
using UnityEngine;

public class BuilderMovingState : BuilderState
{
	protected Vector3 _target;

	protected float _currentDirection;

	protected MovementController _movementController;

	protected BuilderSpawnPoint _targetSpawnPoint;

	protected float _initVirtualZ;

	protected float _initX;

	public BuilderMovingState(BuilderSpawnPoint targetSpawnPoint)
	{
		_targetSpawnPoint = targetSpawnPoint;
		_target = targetSpawnPoint.transform.position;
		// Y is converted to virtual depth here and z is left at 0, because Update reads _target.y
		// as the depth to reach.
		_target = new Vector3(_target.x, ModelContainer.GetVirtualZFromY(_target.y));
	}

	public BuilderMovingState(Vector3 target)
	{
		_target = target;
	}

	public override void OnEnter(BuilderController owner)
	{
		_currentDirection = _target.x - owner.transform.position.x;
		// Mathf.Sign returns 1 for zero, so a target at the same x starts facing right.
		_currentDirection = Mathf.Sign(_currentDirection);
		_movementController = owner.MovementController;
		_initX = owner.transform.position.x;
		_initVirtualZ = owner.ModelContainer.VirtualZ;
		owner.AnimationController.PlayWalk();
	}

	public override void Update(BuilderController owner)
	{
		_movementController.Walk(_currentDirection, 1f, true, _target.x);
		_movementController.UpdateSmoothedMovementDirection();
		Vector3 position = owner.transform.position;
		bool finished;
		Vector3 actualMotion = _movementController.GetActualMotion(out finished);
		float x = owner.transform.position.x + actualMotion.x;
		float y = owner.transform.position.y;
		LevelManager instance = LevelManager.GetInstance();
		if (instance != null && instance.terrain != null && !_movementController.antiGravity)
		{
			float yAtX = instance.terrain.GetYAtX(x);
			// Height drops by gravity each frame but never below the terrain at the new x. With no
			// terrain or with antiGravity set, y stays unchanged.
			y -= _movementController.gravity * Time.deltaTime;
			if (y < yAtX)
			{
				y = yAtX;
			}
		}
		owner.transform.position = new Vector3(x, y, owner.transform.position.z);
		// Depth follows horizontal progress, so halfway to the target x the depth is about halfway
		// between the start and target depth.
		float t = MathS.InverseLerp(_initX, _target.x, owner.transform.position.x);
		owner.ModelContainer.SetVirtualZ(MathS.Lerp(_initVirtualZ, _target.y, t));
		// Facing flips only when the controller reports a nonzero direction that differs from the
		// stored one.
		if (_movementController.currentDirection != 0f && _currentDirection != _movementController.currentDirection)
		{
			float direction = Mathf.Sign(_movementController.currentDirection);
			owner.SetDirection((int)direction);
			_currentDirection = direction;
		}
		// Velocity is the frame's actual displacement, including any gravity drop.
		_movementController.velocity = (owner.transform.position - position) / Time.deltaTime;
		if (finished)
		{
			_movementController.Stop();
			ArrivedAtTarget(owner);
		}
	}

	protected virtual void ArrivedAtTarget(BuilderController owner)
	{
		// A spawn point decides the resting state; without one the builder idles at depth 0.
		if (_targetSpawnPoint != null)
		{
			owner.ChangeState(_targetSpawnPoint.GetState());
		}
		else
		{
			owner.ChangeState(new BuilderIdleState(null));
		}
	}

	public override void OnExit(BuilderController owner)
	{
		_movementController.Stop();
	}
}
