using UnityEngine;

/// <summary>
/// Shows one of two objects: _onObject in the on state, _offObject otherwise.
/// </summary>
public class ToogleObject : MonoBehaviour
{
	public GameObject _onObject;
	public GameObject _offObject;

	public void SetState(bool on)
	{
		if (_onObject != null)
		{
			Hierarchy.EnsureGameObjectActivity(_onObject, on);
		}
		if (_offObject != null)
		{
			Hierarchy.EnsureGameObjectActivity(_offObject, !on);
		}
	}
}
