/*
 * Sets the global shader LOD cap and the multisample anti-aliasing count for a graphics quality,
 * so subshaders above the cap are skipped on lower settings.
 */
using UnityEngine;

public class GfxShaderLod : IGfxQualityListener
{
	//---------------------------------------
	// GfxQuality	IGfxQualityListener
	//---------------------------------------
	public void ChangeGfxQuality(GfxQualitySettings.GfxQuality quality)
	{
		switch (quality)
		{
		case GfxQualitySettings.GfxQuality.Extreme:
			Shader.globalMaximumLOD = 450;
			// Set anti alliasing 
			QualitySettings.antiAliasing = 2;		
			break;
			
		// Best matches Extreme with cap 450 and 2x anti-aliasing, while High keeps 450 but turns
		// anti-aliasing off.
		case GfxQualitySettings.GfxQuality.Best:
			Shader.globalMaximumLOD = 450;
			// Set anti alliasing 
			QualitySettings.antiAliasing = 2;		
			break;
			
		case GfxQualitySettings.GfxQuality.High:
			Shader.globalMaximumLOD = 450;
			// Set anti alliasing 
			QualitySettings.antiAliasing = 0;		
			break;
			
		case GfxQualitySettings.GfxQuality.Medium:
			Shader.globalMaximumLOD = 350;
			// Set anti alliasing 
			QualitySettings.antiAliasing = 0;		
			break;
			
		// Optimized shares Low's value and gets the lowest cap.
		case GfxQualitySettings.GfxQuality.Low:
			Shader.globalMaximumLOD = 250;
			// Set anti alliasing 
			QualitySettings.antiAliasing = 0;		
			break;
		}
	}
}
