/*
 * Drives a distortion and color correction effect by season progress: before the configured day
 * the blend is the fraction reached, from then on it is full.
 */
using UnityEngine;

public class ThemedSeasonEffectAdjust : MonoBehaviour
{
	public float _normalizedSeasonDay;

	private void Start()
	{
		float normalizedSeasonTime = CacheGuildInternal.GetNormalizedSeasonTime();
		float t = 1f;
		if (normalizedSeasonTime < _normalizedSeasonDay)
		{
			// For example, season time 0.2 with day 0.4 gives t = 0.5.
			t = normalizedSeasonTime / _normalizedSeasonDay;
		}
		GetComponent<DistortionAndColorCorrectionEffect>().CreateInterpoledTexture(t);
	}
}
