// Stand-in for Unity's standard-asset script ImageEffectBase: a camera image effect that checks that the
// platform supports it, and holds the material made from its shader. The game's copy derives from ScreenEffectBase.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ImageEffectBase : ScreenEffectBase
{
	public Shader shader;

	private Material _material;

	protected virtual void Start()
	{
		if (!SystemInfo.supportsImageEffects || this.shader == null || !this.shader.isSupported)
		{
			this.enabled = false;
		}
	}

	protected Material material
	{
		get
		{
			if (this._material == null)
			{
				this._material = new Material(this.shader);
			}
			return this._material;
		}
	}

	protected virtual void OnDisable()
	{
		if (this._material != null)
		{
			Object.DestroyImmediate(this._material);
		}
	}
}
