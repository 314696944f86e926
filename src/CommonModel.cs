/*
 * Textures a model by character level. Refresh turns target.status.level into a tier, builds four
 * part parameters at that tier and takes the texture from CommonTexturePool, so models with equal
 * parameters share one texture while each keeps its own material. InitMaterial runs from Init, or
 * lazily from ChangeTier, and assigns that material to the model's eligible renderers once.
 */
using UnityEngine;

public class CommonModel : CharacterModelBase
{
  public CharacterTextureBank characterTextureBank;
  protected Material modelMaterial;
  /// <summary>
  /// Kept across calls and only its parts array is replaced, which the pool's stored keys depend
  /// on.
  /// </summary>
  protected CharacterTextureBank.TextureParameters parameters;

  public override void Refresh()
  {
    if (!((Object) this.target != (Object) null))
      return;
    this.ChangeTier();
  }

  public override void Init(CharController charController, GameObject modelInstance)
  {
    base.Init(charController, modelInstance);
    this.InitMaterial();
  }

  protected void InitMaterial()
  {
    if (!((Object) this.modelMaterial == (Object) null))
      return;
    this.modelMaterial = new Material(AssetBundleManager.Instance.LoadedBundle.Load("Shader/AlphaBlendTint") as Shader);
    Renderer[] componentsInChildren = this._modelInstance == (Object) null ? ((Component) this.target.modelContainer).GetComponentsInChildren<Renderer>(true) : this._modelInstance.GetComponentsInChildren<Renderer>(true);
    for (int index = 0; index < componentsInChildren.Length; ++index)
    {
      if (!(componentsInChildren[index] is ParticleSystemRenderer))
      {
        string name = ((Object) componentsInChildren[index]).name;
        if (!name.Contains("Texturized_") && !name.Contains("WeaponTrail"))
          componentsInChildren[index].material = this.modelMaterial;
      }
    }
  }

  public virtual void ChangeTier()
  {
    this.UpdateTextureParameters();
    if ((Object) this.modelMaterial == (Object) null)
      this.InitMaterial();
    // Returns the cached texture when an equal parameter set was seen before for this bank;
    // otherwise the pool creates one.
    Texture sharedTexture = CommonTexturePool.GetSharedTexture(this.characterTextureBank, this.parameters);
    this.modelMaterial.mainTexture = sharedTexture;
  }

  public virtual void UpdateTextureParameters()
  {
    if (this.parameters == null)
    {
      this.parameters = new CharacterTextureBank.TextureParameters();
      this.parameters.materialExtraProperties = (CombinedTextureMaterialModifier) null;
    }
    int level = this.target.status.level;
    int tier = 0;
    // A level below 15 gives tier 0, 15 to 44 gives tier 1, and 45 or more gives tier 2; for
    // example, level 30 gives tier 1.
    if (level >= 45)
      tier = 2;
    else if (level >= 15)
      tier = 1;
    // A new array is built each time instead of editing the old one, so the copy the pool holds as
    // a key keeps its values.
    this.parameters.partsParameters = new CharacterTextureBank.TexturePartParameters[4]
    {
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Helm, tier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Armor, tier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Weapon, tier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Main, tier, (CombinedTextureMaterialModifier) null)
    };
  }
}
