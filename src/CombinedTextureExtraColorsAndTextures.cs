/*
 * Copies the inspector colors and textures into numbered material properties, with index i going
 * to _ExtraColori or _ExtraTexturei. Example: the second color sets _ExtraColor1. A null array is
 * skipped.
 */
using UnityEngine;

public class CombinedTextureExtraColorsAndTextures : CombinedTextureMaterialModifier 
{
    public Color[] extraColors;
    public Texture[] extraTextures;

    public override void Setup(Material material)
    {
        if(extraColors != null)
        {
            for(int i=0; i < extraColors.Length; ++i)
            {
                material.SetColor("_ExtraColor" + i, extraColors[i]);
            }
        }

        if(extraTextures != null)
        {
            for(int i=0; i < extraTextures.Length; ++i)
            {
                material.SetTexture("_ExtraTexture" + i, extraTextures[i]);
            }
        }
    }
}
