using UnityEngine;

/// <summary>
/// A forest suicider that blew itself up leaves no corpse: once dead with explode set it is removed
/// at once instead of lying on the ground like one that was killed.
/// </summary>
public class SpecialDeathForForestSuicider : MonoBehaviour
{
	public bool explode;

	private CharController _controller;

	private void Start()
	{
		_controller = GetComponent<CharController>();
	}

	private void Update()
	{
		if (explode && _controller.IsDead())
		{
			_controller.modelContainer.NotifyWillBeDestroyed();
			Object.Destroy(base.gameObject);
		}
	}
}
