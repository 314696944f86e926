/*
 * Routes the game cameras into one shared render texture, then runs the enabled screen effects as
 * a chain just before the hook camera renders. Init must run first: it creates the texture,
 * retargets the cameras and adds the hook. The hook skips the pass while a full-screen popup is
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScreenEffectHook: MonoBehaviour {
	public ScreenEffectOptimized target;

	void OnPreRender () {
		if (PopupManager.Instance == null || !PopupManager.Instance.HasFullScreenPopup()) {
			target.Render ();
		}
	}
}

public class ScreenEffectOptimized : MonoBehaviour {
	/// <summary>
	/// Helper class to reduce multiple blit calls to one only.
	/// </summary>
	public RenderTexture _sourceTexture;
	
	/// <summary>
	/// The list ScreenEffectBase that make up the effects of this renderer.
	/// </summary>
	public ScreenEffectBase[] screenEffects;

	private Camera[] _gameCameras;
	private Camera _hookCamera;

	private bool toggle = true;

	public void Init(Camera[] gameCameras, Camera hookCamera) {
		_gameCameras = gameCameras;
		_hookCamera = hookCamera;

		_sourceTexture = new RenderTexture(Screen.width, Screen.height, 16);
		for (int i = 0; i < gameCameras.Length; ++i) {
			if (i == 0) {
				// Only the first camera clears the shared texture; the later ones draw on top of
				// it.
				gameCameras[i].clearFlags = CameraClearFlags.SolidColor;
			}
			gameCameras[i].targetTexture = _sourceTexture;
		}

		var hookScript = hookCamera.gameObject.AddComponent<ScreenEffectHook>();
		hookScript.target = this;
		toggle = true;
	}

	private void SetToggle(bool toggle)
	{
		// This acts only on a change. Turning it off sends the cameras straight to the screen and
		// disables the hook; turning it on restores both.
		if (toggle != this.toggle) {
			this.toggle = toggle;
			for (int i = 0; i < _gameCameras.Length; ++i) {
				_gameCameras[i].targetTexture = toggle ? _sourceTexture : null;
			}
			_hookCamera.GetComponent<ScreenEffectHook>().enabled = toggle;
		}
	}

	public void Render() {
		if (_sourceTexture == null || screenEffects == null || screenEffects.Length == 0) {
			Debug.LogError("Not Ready to Render.");
			return;
		}

		int width = _sourceTexture.width;
		int height = _sourceTexture.height;

		// determine which effects should be processed
		int lastEffectIndex = screenEffects.Length;
		// lastEffectIndex ends as the lowest enabled index and firstEffectIndex as the highest.
		// With no effect enabled they stay at Length and -1, so the shared texture is blitted
		// straight to the screen.
		int firstEffectIndex = -1;
		for (int i = 0; i < screenEffects.Length; ++i) {
			if (screenEffects[i] != null &&
			    screenEffects[i].enabled) {
				lastEffectIndex = Mathf.Min(lastEffectIndex, i);
				firstEffectIndex = Mathf.Max(firstEffectIndex, i);
			}
		}
		
		if (lastEffectIndex <= firstEffectIndex) {
			RenderTexture source = _sourceTexture;

			for (int i = 0; i < screenEffects.Length; ++i) {
				if (screenEffects[i] == null || !screenEffects[i].enabled) {
					continue;
				}

				// The highest enabled effect draws to the screen. With effects 1 and 3 enabled, 1
				// renders the shared texture into a temporary, then 3 renders that temporary to
				// the screen and releases it. The shared texture is never released.
				RenderTexture destEffect = i == firstEffectIndex ? null : RenderTexture.GetTemporary(width, height);
				screenEffects[i].OnRenderImage(source, destEffect);
				if (i > lastEffectIndex) {
					RenderTexture.ReleaseTemporary(source);
				}
				source = destEffect;
			}
		} else {
			Graphics.Blit(_sourceTexture, null);
		}
	}

	[ContextMenu("Reset Effect List")]
	public void AutoFillEffectList()
	{
		screenEffects = GetComponents<ScreenEffectBase>();
	}
}
