/*
 * Keys 1 to 5 send messages to the object's components, triggering two attacks, a special, a hit
 * reaction and death.
 */
using UnityEngine;

public class CharDebugController : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			SendMessage("Attack01", 1);
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			SendMessage("Attack02", 1);
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			SendMessage("Special", 1);
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			SendMessage("OnHit");
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			SendMessage("Die");
		}
	}
}
