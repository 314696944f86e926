using UnityEngine;


/// <summary>
/// Greys a hero portrait camera's model and background while not selected, and restores them after
/// each render.
/// </summary>
public class CameraSelection : MonoBehaviour
{
    public float grayscaleValue;
	public PackedSprite _background;

    private bool isSelected = false;
    private GameObject _model;
	
	public void SetSelected(bool isSelected) 
	{
		this.isSelected = isSelected;
	}

    public void SetCharacter(GameObject model)
    {
        _model = model;
    }

	void OnPreRender() 
	{
		if (! isSelected) {
			// Applying it here since it is not reseted on game reiniting
			if (_background != null) {
				_background.renderer.material.shader = AssetBundleManager.Instance.LoadedBundle.Load("Shader/GrayscaleShader") as Shader;
				_background.renderer.material.SetFloat("_RampOffset", grayscaleValue);
			}
			
			if (_model != null) {
				Renderer[] renderers = _model.GetComponentsInChildren<Renderer>(true);
				foreach(Renderer renderer in renderers)
				{
                    // Exceptions for certain heroes
                    if (renderer is ParticleSystemRenderer || renderer is TrailRenderer 
                        || renderer.gameObject.name.Contains("Texturized_")) continue;
					// Shared materials are changed, so every object using them is greyed until
					// OnPostRender resets them.
					renderer.sharedMaterial.shader = AssetBundleManager.Instance.LoadedBundle.Load("Shader/GrayscaleShader") as Shader;
					renderer.sharedMaterial.SetFloat("_RampOffset", grayscaleValue);
				}
			}
		}
	}
	
	void OnPostRender() 
	{
		if (! isSelected) {
			// The back should turn back its colors here since if press select without playing a match for a while it gets white
			if (_background != null) {
				_background.renderer.material.shader = Shader.Find("Mobile/Particles/Alpha Blended");
			}
			
			if (_model != null) {
				Renderer[] renderers = _model.GetComponentsInChildren<Renderer>(true);
				foreach(Renderer renderer in renderers)
				{
                    // Exceptions for certain heroes
                    if (renderer is ParticleSystemRenderer || renderer is TrailRenderer 
                        || renderer.gameObject.name.Contains("Texturized_")) continue;
					// Unselected models are reset to AlphaBlendTint after each render, whatever
					// shader they had before.
					renderer.sharedMaterial.shader = AssetBundleManager.Instance.LoadedBundle.Load("Shader/AlphaBlendTint") as Shader;
				}
			}
		}
	}
}
