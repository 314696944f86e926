using System.Collections;
using UnityEngine;

/// <summary>
/// Notice naming a mission that was just completed; it removes itself after a few seconds, and
/// IsActive keeps a second one from opening meanwhile.
/// </summary>
public class MissionCompleteNotification : MonoBehaviour
{
	private const float SHOW_TIME = 3f;

	public SpriteText _missionNameLabel;

	public static bool IsActive { get; private set; }

	public void Init(string missionName)
	{
		IsActive = true;
		_missionNameLabel.Text = missionName;
		StartCoroutine(DestroyAfterShowTime());
	}

	private IEnumerator DestroyAfterShowTime()
	{
		yield return new WaitForSeconds(SHOW_TIME);
		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		IsActive = false;
	}
}
