// Stand-in for the base of the game's copy of ImageEffectBase: an effect that ScreenEffectOptimized finds on its
// object and runs itself, one after another, through OnRenderImage.
using UnityEngine;

public class ScreenEffectBase : MonoBehaviour
{
	public virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
	}
}
