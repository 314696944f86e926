/*
 * Pulses the alpha of the PackedSprite on this object each frame along a cosine of game time, so
 * Start must cache the sprite before Update uses it.
 */
using UnityEngine;

public class FadeInFadeOutEffect : MonoBehaviour
{
	private PackedSprite sprite;

	public float alphaMin = 0.5f;

	public float alphaMax = 1f;

	public float velEffect = 2f;

	private void Start()
	{
		sprite = base.GetComponent<PackedSprite>();
	}

	private void Update()
	{
		// A zero alphaMax turns the effect off and also avoids the division below.
		if (alphaMax == 0f)
		{
			return;
		}
		// Maps the cosine's -1..1 range onto 0..1.
		float fadeAmount = (Mathf.Cos(Time.time * velEffect) + 1f) / 2f;
		Color color = sprite.Color;
		// Swings between alphaMax and alphaMin; with 0.5 and 1, fadeAmount 1 gives 0.5.
		color.a = alphaMax - (1f - alphaMin / alphaMax) * alphaMax * fadeAmount;
		sprite.SetColor(color);
	}
}
