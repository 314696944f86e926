using UnityEngine;

/// <summary>
/// Scales the object it is added to by ratio, once, when it starts.
/// </summary>
public class Enlarge : MonoBehaviour
{
	public float ratio = 1f;

	private void Start()
	{
		transform.localScale *= ratio;
	}
}
