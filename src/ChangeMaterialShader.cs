using UnityEngine;

// Utility script for changing the material shader
public class ChangeMaterialShader : MonoBehaviour
{
    public Shader shader ;

    /// <summary>
    /// Reading renderer.material gives this renderer its own material, so the shader change does
    /// not affect other objects that share it.
    /// </summary>
    void Start ()
    {
        Material material = renderer.material ;
        material.shader = shader ;
    }
}
