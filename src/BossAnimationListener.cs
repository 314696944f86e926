using UnityEngine;

public class BossAnimationListener : MonoBehaviour 
{
	public CharController _owner;

	/// <summary>
	/// Searches upward from this object for the first one with a CharController. If none is found
	/// it logs a warning and _owner stays null.
	/// </summary>
	private void Start()
	{
		Transform t = transform;
		_owner = t.gameObject.GetComponent<CharController>();

		//looking for the first parent that has the char controller
		while(_owner == null)
		{
			if(t.parent != null)
			{
				t = t.parent;
				_owner = t.gameObject.GetComponent<CharController>();
			}
			else
			{
				Debug.LogWarning("Could not find char controller to AnimationListener");
				break;
			}
		}
	}
}
