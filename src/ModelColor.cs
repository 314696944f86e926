/*
 * Tints every renderer of a GameObject except particle and trail renderers. TintOnSkill and
 * TintOnHit only raise a flag and store a color; Update applies it, with skill taking priority
 * over hit, and then clears both flags. A tint therefore lasts only while it is requested every
 * frame.
 */
using UnityEngine;

public class ModelColor
{
  private Color _currentHitColor = new Color();
  private Color _currentSkillColor = new Color();
  private Color _oldHitColor = new Color();
  private Color _oldSkillColor = new Color();
  private bool _skillInProgress;
  private bool _hitInProgress;
  private GameObject _obj;
  /// <summary>
  /// Captured once in the constructor; renderers added later are not tinted.
  /// </summary>
  private Renderer[] _renderers;
  private Color _defaultColor = Color.white;

  public ModelColor(MeshFilter[] meshes, GameObject obj)
  {
    this._obj = obj;
    this._renderers = this._obj.GetComponentsInChildren<Renderer>();
  }

  public void TintOnSkill(Color c)
  {
    this._skillInProgress = true;
    this._currentSkillColor = c;
  }

  public void TintOnHit(Color c)
  {
    this._hitInProgress = true;
    this._currentHitColor = c;
  }

  public void Update()
  {
    if (this._skillInProgress)
    {
      // Reapplies only when the color has changed, avoiding material writes every frame.
      if (this._currentSkillColor != this._oldSkillColor)
      {
        this._oldSkillColor = this._currentSkillColor;
        this.ChangeMaterialColor(this._currentSkillColor);
      }
    }
    else if (this._hitInProgress)
    {
      if (this._currentHitColor != this._oldHitColor)
      {
        this._oldHitColor = this._currentHitColor;
        this.ChangeMaterialColor(this._currentHitColor);
      }
      // Resetting this makes a later skill tint reapply even if it matches the color used before
      // the hit.
      this._oldSkillColor = Color.white;
    }
    else
    {
      // _defaultColor holds whatever color ChangeMaterialColor last applied, because that method
      // overwrites it.
      this.ChangeMaterialColor(this._defaultColor);
      this._currentSkillColor = this._defaultColor;
      this._currentHitColor = this._defaultColor;
    }
    this._skillInProgress = false;
    this._hitInProgress = false;
  }

  public void ChangeMaterialColor(Color color)
  {
    this._defaultColor = color;
    foreach (Renderer renderer in this._renderers)
    {
      if (!(renderer is ParticleSystemRenderer) && !(renderer is TrailRenderer))
      {
        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the material are not affected.
        renderer.material.color = color;
        renderer.material.SetColor("_Color", color);
      }
    }
  }

  public void SetShader(string shaderName)
  {
    foreach (Renderer renderer in this._renderers)
    {
      if (!(renderer is ParticleSystemRenderer) && !(renderer is TrailRenderer))
        renderer.material.shader = AssetBundleManager.Instance.LoadedBundle.Load("Shader/" + shaderName) as Shader;
    }
  }
}
