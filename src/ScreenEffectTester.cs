/*
 * On Start, passes its inspector-assigned cameras to the effect controller's Init.
 */
using UnityEngine;

public class ScreenEffectTester : MonoBehaviour
{
	public ScreenEffectOptimized screenEffectsController;
	public Camera[] gameCameras;
	public Camera hookCamera;
	
	void Start()
	{
		screenEffectsController.Init(gameCameras, hookCamera);
	}
}
