/*
 * Serialized list of texture paths whose pixel data is read from the loaded asset bundle.
 */
using UnityEngine;


public class SourceTextureList : ScriptableObject
{
    [SerializeField]
    string[] textures;

    public void GetTextureData(int index, out int width, out int height, out Color32[] colors)
    {
        if( index >= 0 && index < textures.Length )
        {            
            Texture2D texture = AssetBundleManager.Instance.LoadedBundle.Load(textures[index], typeof(Texture2D)) as Texture2D;
            width  = texture.width;
            height = texture.height;
            colors = texture.GetPixels32 ();
            // Pixels are copied before the asset is unloaded; an out-of-range index yields width
            // 0, height 0 and null colors.
            Resources.UnloadAsset(texture);
        }
        else
        {
            width = 0;
            height = 0;
            colors = null;
        }
    }
}
