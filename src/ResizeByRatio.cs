/*
 * Offers static helpers that read the screen size on every call and compare its aspect with a
 * native aspect of 1.5, alongside inspector settings for resizing.
 */
using UnityEngine;

public class ResizeByRatio : MonoBehaviour
{
	public const float nativeAspect = 1.5f;
	
	public float positionFactorX = 0.0f;
	public float positionFactorY = 0.0f;
	
	public bool onlyResizeIfAspectLessThanNative;
	public bool onlyResizeIfAspectGreaterThanNative;
	
	public bool alwaysAspectLessThanNative = false;
	
	public bool useOnAwake = false; 
	public bool onlyComponents = false;
	
	public bool inverseResize = false;
	
	public bool canResizeAtX = true;
	public bool canResizeAtY = true;
	
	public bool canAnchorAtX = true;
	public bool canAnchorAtY = true;
	
	public static float Ratio 
	{
		get 
		{
			float aspectRatio = (float)Screen.width/(float)Screen.height;
			// Native over current: a 16:9 screen gives 1.5/1.778, about 0.844, and a 4:3 screen
			// gives 1.125.
			return nativeAspect / aspectRatio;
		}
	}
	public static float ScreenAspect
	{
		get
		{
			return ((float)Screen.width / (float)Screen.height);
		}
	} 
	public static bool IsTablet
	{
		// A 4:3 screen (1.333) passes this test and a 3:2 screen (1.5) does not.
		get{ return ScreenAspect <= 1.34f; }
	}
}
