using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A builder of the home castle. Its BuilderState decides where it walks and what it plays; a
/// builder working on, or walking to, an upgrade is occupied.
/// </summary>
public class BuilderController : MonoBehaviour, MovementControllerListener
{
	/// <summary>
	/// Plays the builder clips by name. A callback runs when its clip, played once, has ended.
	/// </summary>
	public class BuilderAnimationController
	{
		private MonoBehaviour _owner;
		private Animation _animation;

		public BuilderAnimationController(MonoBehaviour owner, Animation animation)
		{
			_owner = owner;
			_animation = animation;
		}

		public void PlayIdle1() { PlayLoop("idle1"); }
		public void PlayIdle2(Action onFinished) { PlayOnce("idle2", onFinished); }
		public void PlayWalk() { PlayLoop("walk"); }
		public void PlayStartWork() { PlayLoop("startWork"); }
		public void PlayWorking() { PlayLoop("working"); }
		public void PlayFinishWork(Action onFinished) { PlayOnce("finishWork", onFinished); }
		public void PlayHired(Action onFinished) { PlayOnce("hired", onFinished); }
		public void PlaySlepping() { PlayLoop("sleeping"); }
		public void PlayDrinking() { PlayLoop("drinking"); }
		public void PlayFishing() { PlayLoop("fishing"); }
		public void PlayFishingBoot(Action onFinished) { PlayOnce("fishingBoot", onFinished); }
		public void PlayFishingBottle(Action onFinished) { PlayOnce("fishingBottle", onFinished); }
		public void PlayFishingFish(Action onFinished) { PlayOnce("fishingFish", onFinished); }

		private void PlayLoop(string clip)
		{
			_animation[clip].wrapMode = WrapMode.Loop;
			_animation.CrossFade(clip);
		}

		private void PlayOnce(string clip, Action onFinished)
		{
			_animation[clip].wrapMode = WrapMode.Once;
			_animation.CrossFade(clip);
			_owner.StartCoroutine(CallAfter(_animation[clip].length, onFinished));
		}

		private IEnumerator CallAfter(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}

	public GameObject modelPrefab;
	public float _workingOffset = 0.3f;
	public float walkSpeed = 1f;
	public float shadowScale = 1f;

	private ModelContainer _modelContainer;
	private MovementController _movementController;
	private BuilderAnimationController _animationController;
	private BuilderState _state;

	public GameObject ModelPrefab { get { return modelPrefab; } }
	public ModelContainer ModelContainer { get { return _modelContainer; } }
	public MovementController MovementController { get { return _movementController; } }
	public BuilderAnimationController AnimationController { get { return _animationController; } }

	public void Init(BuilderState state, Vector3 position, int skinIndex)
	{
		transform.position = position;

		_modelContainer = new GameObject("ModelContainer").AddComponent<ModelContainer>();
		GameObject model = _modelContainer.Setup(gameObject, modelPrefab, shadowScale, true, 0f);
		model.GetComponent<BuilderSkin>().Setup(skinIndex);

		_animationController = new BuilderAnimationController(this, model.GetComponentInChildren<Animation>());
		_movementController = new MovementController(this);

		ChangeState(state);
	}

	private void Update()
	{
		if (_state != null)
			_state.Update(this);
	}

	/// <summary>
	/// Pending animation callbacks of the old state are dropped, so they cannot act on the new one.
	/// </summary>
	public void ChangeState(BuilderState state)
	{
		StopAllCoroutines();
		if (_state != null)
			_state.OnExit(this);
		_state = state;
		_state.OnEnter(this);
	}

	/// <summary>
	/// Positive faces right; zero or negative faces left.
	/// </summary>
	public void SetDirection(int direction)
	{
		_modelContainer.transform.localRotation = direction > 0 ? Quaternion.identity : Quaternion.Euler(0, 180, 0);
	}

	public BuildingType BuildingWorking()
	{
		if (_state is BuilderWorkingState)
			return (_state as BuilderWorkingState).BuildingWorking;
		if (_state is BuilderStartWorkingState)
			return (_state as BuilderStartWorkingState).BuildingWorking;
		return BuildingType.Invalid;
	}

	/// <summary>
	/// -1 when the builder is not working.
	/// </summary>
	public int BuildingWorkingFloor()
	{
		if (_state is BuilderWorkingState)
			return (_state as BuilderWorkingState).BuildingFloor;
		if (_state is BuilderStartWorkingState)
			return (_state as BuilderStartWorkingState).BuildingFloor;
		return -1;
	}

	public bool IsOccupied()
	{
		return BuildingWorking() != BuildingType.Invalid;
	}

	public float GetSpeed()
	{
		return walkSpeed;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}
}
