/*
 * Picks the skin blend-weight limit for a graphics quality: Extreme allows two bones per vertex,
 * and every other level allows one. Being a plain class, it acts only when ChangeGfxQuality is
 * called on it.
 */
using UnityEngine;

public class GfxGeneralSettings : IGfxQualityListener
{
	//---------------------------------------
	// GfxQuality	IGfxQualityListener
	//---------------------------------------
	public void ChangeGfxQuality(GfxQualitySettings.GfxQuality quality)
	{
		switch (quality)
		{
		case GfxQualitySettings.GfxQuality.Extreme:
			QualitySettings.blendWeights = BlendWeights.TwoBones;
			break;
			
		case GfxQualitySettings.GfxQuality.Best:
			QualitySettings.blendWeights = BlendWeights.OneBone;
			break;
			
		case GfxQualitySettings.GfxQuality.High:
			QualitySettings.blendWeights = BlendWeights.OneBone;
			break;
			
		case GfxQualitySettings.GfxQuality.Medium:
			QualitySettings.blendWeights = BlendWeights.OneBone;
			break;
			
		// Optimized shares Low's value, so it also lands here.
		case GfxQualitySettings.GfxQuality.Low:
			QualitySettings.blendWeights = BlendWeights.OneBone;
			break;
		}
	}
}
