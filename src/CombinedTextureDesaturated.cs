/*
 * Switches the material to a saturation shader loaded from the bundle and sets desaturation to
 * full, 1.0.
 */
using UnityEngine;

public class CombinedTextureDesaturated : CombinedTextureMaterialModifier
{
    public override void Setup(Material material)
    {
        material.shader = AssetBundleManager.Instance.LoadedBundle.Load("Shader/SimpleSaturationAlpha") as Shader;
        material.SetFloat("_Desaturation", 1.0f);
    }
}
