/*
 * Textures a character model from equipment tiers. Init gives the eligible renderers one shared
 * material. Refresh on a Hero target calls ChangeHeroTier, which rebuilds the tier parameters and
 * then either creates the RenderTexture on first use or redraws into the texture it already has.
 * The material, texture and parameters live in fields and are reused across refreshes. The
 * InitStandaloneModel overloads build parameters from plain arguments instead of a target and
 * apply a new material to a given model, leaving those fields untouched.
 */
using UnityEngine;

public class CharacterModelFromInventory : CharacterModelBase
{
  public CharacterTextureBank characterTextureBank;
  private Material _modelMaterial;
  private RenderTexture _texture;
  /// <summary>
  /// Reused across calls: UpdateHeroTextureParameters creates it once and afterwards only replaces
  /// its parts array.
  /// </summary>
  private CharacterTextureBank.TextureParameters _parameters;

  public override void Refresh()
  {
    // Non-Hero targets are ignored, because the tier rules below cast the target to Hero.
    if ((Object) this.target != (Object) null && this.target is Hero)
      this.ChangeHeroTier();
  }

  public override void Init(CharController charController, GameObject modelInstance)
  {
    base.Init(charController, modelInstance);
    this.InitMaterial();
  }

  private void InitMaterial()
  {
    // Runs once per component; a second call keeps the existing material and its texture.
    if (!((Object) this._modelMaterial == (Object) null))
      return;
    this._modelMaterial = new Material(AssetBundleManager.Instance.LoadedBundle.Load("Shader/AlphaBlendTint") as Shader);
    // Uses the model instance passed to Init, and falls back to the target's model container when
    // none was given.
    Renderer[] componentsInChildren = this._modelInstance == (Object) null ? ((Component) this.target.modelContainer).GetComponentsInChildren<Renderer>(true) : this._modelInstance.GetComponentsInChildren<Renderer>(true);
    for (int index = 0; index < componentsInChildren.Length; ++index)
    {
      if (!(componentsInChildren[index] is ParticleSystemRenderer))
      {
        string name = ((Object) componentsInChildren[index]).name;
        // Renderers whose names contain these substrings keep their own materials; particle
        // renderers were already skipped above.
        if (!name.Contains("Texturized_") && !name.Contains("WeaponTrail") && !name.Contains("Cube"))
          componentsInChildren[index].material = this._modelMaterial;
      }
    }
    // Clearing the texture makes the next ChangeHeroTier create a fresh texture and bind it to
    // this new material, instead of redrawing a texture this material does not use.
    this._texture = (RenderTexture) null;
  }

  public void ChangeHeroTier()
  {
    this.UpdateHeroTextureParameters();
    // On the first call, or after InitMaterial, the texture is created and bound; later calls
    // redraw the same texture in place, so the material keeps its reference.
    if ((Object) this._texture == (Object) null)
    {
      if ((Object) this._modelMaterial == (Object) null)
        this.InitMaterial();
      this._texture = (RenderTexture) this.characterTextureBank.CreateTexture(this._parameters, PrefabBankChar.TextureLevel);
      this._modelMaterial.mainTexture = (Texture) this._texture;
    }
    else
      this.characterTextureBank.DrawTexture(this._texture, this._parameters);
  }

  public void UpdateHeroTextureParameters()
  {
    if (this._parameters == null)
    {
      this._parameters = new CharacterTextureBank.TextureParameters();
      this._parameters.materialExtraProperties = (CombinedTextureMaterialModifier) null;
    }
    Hero target = this.target as Hero;
    // Ghosts get the fixed tier -2 and Default-type mercenaries get -3 for every part; only other
    // heroes read real tiers from the inventory.
    if (target.ghost)
      this._parameters.partsParameters = this.SetAllTiers(-2);
    else if (target.MercenaryType == SchemaMercenary.SourceType.Default)
    {
      this._parameters.partsParameters = this.SetAllTiers(-3);
    }
    else
    {
      // The inventory comes from the CharController on this same GameObject, not from the target.
      Inventory inventory = ((Component) this).GetComponent<CharController>().inventory;
      this._parameters.partsParameters = this.SetSpecificTiers(inventory.WeaponTier, inventory.ArmorTier, inventory.HelmTier);
    }
  }

  private CharacterTextureBank.TexturePartParameters[] SetAllTiers(int tier) => this.SetSpecificTiers(tier, tier, tier);

  private CharacterTextureBank.TexturePartParameters[] SetSpecificTiers(
    int weaponTier,
    int armorTier,
    int helmTier)
  {
    // Parts are ordered Helm, Armor, Weapon, while the arguments are ordered weapon, armor, helm;
    // for example (3, 1, 2) yields Helm 2, Armor 1, Weapon 3.
    return new CharacterTextureBank.TexturePartParameters[3]
    {
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Helm, helmTier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Armor, armorTier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Weapon, weaponTier, (CombinedTextureMaterialModifier) null)
    };
  }

  public void InitStandaloneModel(
    GameObject modelInstance,
    Inventory inventory,
    bool isGhost,
    bool isMercenary,
    int textureReductionLevel)
  {
    CharacterTextureBank.TextureParameters parameters = new CharacterTextureBank.TextureParameters();
    parameters.materialExtraProperties = (CombinedTextureMaterialModifier) null;
    // inventory is read only in the last branch, so it may be null when isGhost or isMercenary is
    // true.
    if (isGhost)
      parameters.partsParameters = this.SetAllTiers(-2);
    else if (isMercenary)
    {
      parameters.partsParameters = this.SetAllTiers(-3);
    }
    else
    {
      parameters.partsParameters = this.SetSpecificTiers(inventory.WeaponTier, inventory.ArmorTier, inventory.HelmTier);
    }
    this.InitStandaloneModel(modelInstance, parameters, textureReductionLevel);
  }

  public void InitStandaloneModel(
    GameObject modelInstance,
    int tier,
    bool weaponEnabled,
    bool armorEnabled,
    bool helmEnabled,
    int textureReductionLevel)
  {
    CharacterTextureBank.TextureParameters parameters = new CharacterTextureBank.TextureParameters();
    parameters.materialExtraProperties = (CombinedTextureMaterialModifier) null;
    // All three parts share one tier. A disabled part gets a CombinedTextureDesaturated modifier
    // and enabled parts get none; for example, tier 2 with only the helm disabled desaturates just
    // the helm.
    parameters.partsParameters = new CharacterTextureBank.TexturePartParameters[3]
    {
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Weapon, tier, weaponEnabled ? (CombinedTextureMaterialModifier) null : (CombinedTextureMaterialModifier) new CombinedTextureDesaturated()),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Armor, tier, armorEnabled ? (CombinedTextureMaterialModifier) null : (CombinedTextureMaterialModifier) new CombinedTextureDesaturated()),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Helm, tier, helmEnabled ? (CombinedTextureMaterialModifier) null : (CombinedTextureMaterialModifier) new CombinedTextureDesaturated())
    };
    this.InitStandaloneModel(modelInstance, parameters, textureReductionLevel);
  }

  public void InitStandaloneModel(
    GameObject modelInstance,
    CharacterTextureBank.TextureParameters parameters,
    int textureReductionLevel)
  {
    // Each call makes its own material and texture, stores neither in a field, and uses
    // textureReductionLevel rather than PrefabBankChar.TextureLevel.
    Material material = new Material(AssetBundleManager.Instance.LoadedBundle.Load("Shader/AlphaBlendTint") as Shader);
    material.mainTexture = (Texture) this.characterTextureBank.CreateTexture(parameters, textureReductionLevel);
    foreach (Renderer renderer in modelInstance.GetComponentsInChildren<Renderer>(true))
    {
      if (!(renderer is ParticleSystemRenderer))
      {
        string name = ((Object) renderer).name;
        // Unlike InitMaterial, this does not exclude renderers with "Cube" in the name.
        if (!name.Contains("Texturized_") && !name.Contains("WeaponTrail"))
          renderer.material = material;
      }
    }
  }
}
