/*
 * Caches character textures so that models with equal texture settings share one. GetSharedTexture
 * goes through a lazily created singleton component, finds the per-bank dictionary, then looks up
 * the parameters by value with TextureParametersComparer, creating the texture on a miss.
 * Destroying the component clears the singleton, and the next access creates a new GameObject with
 * an empty cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class CommonTexturePool : MonoBehaviour
{
  /// <summary>
  /// The outer key is the bank by reference; the inner dictionaries compare parameters by value.
  /// </summary>
  private Dictionary<CharacterTextureBank, Dictionary<CharacterTextureBank.TextureParameters, Texture>> sharedTextures = new Dictionary<CharacterTextureBank, Dictionary<CharacterTextureBank.TextureParameters, Texture>>();
  private static CommonTexturePool _instance = (CommonTexturePool) null;

  public static CommonTexturePool Instance
  {
    get
    {
      if ((Object) CommonTexturePool._instance == (Object) null)
      {
        GameObject element = new GameObject(nameof (CommonTexturePool));
        CommonTexturePool._instance = element.AddComponent<CommonTexturePool>();
      }
      return CommonTexturePool._instance;
    }
  }

  /// <summary>
  /// Clearing the static lets Instance create a fresh pool after this one is destroyed.
  /// </summary>
  private void OnDestroy() => CommonTexturePool._instance = (CommonTexturePool) null;

  public static Texture GetSharedTexture(
    CharacterTextureBank textureBank,
    CharacterTextureBank.TextureParameters parameters)
  {
    CommonTexturePool instance = CommonTexturePool.Instance;
    Dictionary<CharacterTextureBank.TextureParameters, Texture> dictionary;
    if (!instance.sharedTextures.TryGetValue(textureBank, out dictionary))
    {
      dictionary = new Dictionary<CharacterTextureBank.TextureParameters, Texture>((IEqualityComparer<CharacterTextureBank.TextureParameters>) new CommonTexturePool.TextureParametersComparer());
      instance.sharedTextures[textureBank] = dictionary;
    }
    Texture texture;
    if (!dictionary.TryGetValue(parameters, out texture))
    {
      // Created at PrefabBankChar.TextureLevel, whatever level the caller uses elsewhere.
      texture = (Texture) textureBank.CreateTexture(parameters, PrefabBankChar.TextureLevel);
      // Keyed by a copy, since the model changes its own parameters object when its tier changes.
      dictionary[new CharacterTextureBank.TextureParameters { partsParameters = parameters.partsParameters, materialExtraProperties = parameters.materialExtraProperties }] = texture;
    }
    return texture;
  }

  public class TextureParametersComparer : IEqualityComparer<CharacterTextureBank.TextureParameters>
  {
    public bool Equals(CharacterTextureBank.TextureParameters x, CharacterTextureBank.TextureParameters y)
    {
      if ((object) x == (object) y)
        return true;
      if (x == null || y == null)
        return false;
      // Modifiers are compared by reference, both top-level and per part, so two separately
      // created modifier objects make the parameter sets unequal.
      if ((object) x.materialExtraProperties != (object) y.materialExtraProperties)
        return false;
      if (x.partsParameters.Length != y.partsParameters.Length)
        return false;
      // Parts are matched by slot, not by position, so the same parts in a different order still
      // count as equal.
      foreach (CharacterTextureBank.TexturePartParameters xPart in x.partsParameters)
      {
        CharacterTextureBank.TexturePartParameters partParameters = xPart;
        CharacterTextureBank.TexturePartParameters otherPart = ((IEnumerable<CharacterTextureBank.TexturePartParameters>) y.partsParameters).First<CharacterTextureBank.TexturePartParameters>((Func<CharacterTextureBank.TexturePartParameters, bool>) (part => part.slot == partParameters.slot));
        if (otherPart == null || partParameters.index != otherPart.index || (object) partParameters.materialExtraProperties != (object) otherPart.materialExtraProperties)
          return false;
      }
      return true;
    }

    public int GetHashCode(CharacterTextureBank.TextureParameters x)
    {
      int hashCode = x.materialExtraProperties == null ? 0 : x.materialExtraProperties.GetHashCode();
      foreach (CharacterTextureBank.TexturePartParameters partParameters in x.partsParameters)
      {
        // Multiplication binds before ^, so each step is (hash*23) ^ (slot*17) ^ index. With no
        // modifiers and one part whose slot is 1 and index is 2, the hash is 0 ^ 17 ^ 2 = 19.
        hashCode = hashCode * 23 ^ (int) partParameters.slot * 17 ^ partParameters.index;
        if (partParameters.materialExtraProperties != null)
          hashCode = hashCode * 23 ^ partParameters.materialExtraProperties.GetHashCode();
      }
      return hashCode;
    }
  }
}
