/*
 * Variant of CommonModel that takes its tier from a settable Level instead of the target's status,
 * and can show half the texture width on ragdoll models.
 */
using UnityEngine;

public class CommonModelArcherGarrison : CommonModel
{
  public bool isRagdoll;
  public int Level { get; set; }

  public override void ChangeTier()
  {
    this.UpdateTextureParameters();
    if ((Object) this.modelMaterial == (Object) null)
      this.InitMaterial();
    Texture sharedTexture = CommonTexturePool.GetSharedTexture(this.characterTextureBank, this.parameters);
    this.modelMaterial.mainTexture = sharedTexture;
    if (!this.isRagdoll)
      return;
    // Samples only the left half of the texture horizontally; the scale is not reset when
    // isRagdoll is false.
    this.modelMaterial.mainTextureScale = new Vector2(0.5f, 1f);
  }

  public override void UpdateTextureParameters()
  {
    if (this.parameters == null)
    {
      this.parameters = new CharacterTextureBank.TextureParameters();
      this.parameters.materialExtraProperties = (CombinedTextureMaterialModifier) null;
    }
    // Level counts from one here: Level 3 gives tier 2, and Level 0 or 1 both give tier 0.
    int tier = Mathf.Max(this.Level - 1, 0);
    this.parameters.partsParameters = new CharacterTextureBank.TexturePartParameters[4]
    {
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Helm, tier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Armor, tier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Weapon, tier, (CombinedTextureMaterialModifier) null),
      new CharacterTextureBank.TexturePartParameters(CharacterTextureParts.Main, tier, (CombinedTextureMaterialModifier) null)
    };
  }
}
