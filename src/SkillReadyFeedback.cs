/*
 * Scales a one-shot ready effect to its skill button's icon size, places it one unit along -z from
 * the button, and destroys it when its skillready animation ends.
 */
using UnityEngine;

public class SkillReadyFeedback : MonoBehaviour
{
	private const float naturalHeight = 1.05f;

	private const float naturalWidth = 1.05f;

	public void Init(SkillButton skillButton)
	{
		Vector2 size = skillButton.GetSize();
		float scaleX = size.x / 1.05f;
		float scaleY = size.y / 1.05f;
		base.transform.parent = skillButton.transform;
		base.transform.position = skillButton.transform.position + Vector3.back;
		base.transform.localScale = new Vector3(scaleX, scaleY, 1f);
	}

	private void Start()
	{
		Object.Destroy(base.gameObject, base.animation["skillready"].length);
	}
}
